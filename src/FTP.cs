/*
 * Downloads files and reads remote file sizes over FTP with one fixed host and login, and logs
 * failures with Debug.Log instead of throwing them. Both operations build the request URI by
 * appending the remote path to the host string, so the host must include the scheme and the
 * separating slash. Download keeps its request, response and stream in fields, while GetLenght
 * uses locals, so the two share no connection state.
 */
using UnityEngine;

public class FTP
{
    string host;
    string user;
    string pass;

    System.Net.FtpWebRequest ftpRequest = null;
    System.Net.FtpWebResponse ftpResponse = null;
    System.IO.Stream ftpStream = null;
    /// <summary>
    /// Number of bytes moved from the response stream to the local file on each read.
    /// </summary>
    int bufferSize = 2048;

    public FTP(string hostIP, string userName, string password)
    {
        host = hostIP;
        user = userName;
        pass = password;
    }

    /// <summary>
    /// Streams remoteFile into localFile and overwrites any existing copy. Every caught exception,
    /// whether raised during setup or partway through the copy, ends with localFile deleted.
    /// </summary>
    public void Download(string remoteFile, string localFile)
    {
        try
        {
            ftpRequest = (System.Net.FtpWebRequest)System.Net.FtpWebRequest.Create(host + remoteFile);
            ftpRequest.Credentials = new System.Net.NetworkCredential(user, pass);
            ftpRequest.UseBinary = true;
            ftpRequest.UsePassive = true;
            ftpRequest.KeepAlive = true;
            ftpRequest.Method = System.Net.WebRequestMethods.Ftp.DownloadFile;
            ftpResponse = (System.Net.FtpWebResponse)ftpRequest.GetResponse();
            ftpStream = ftpResponse.GetResponseStream();
            System.IO.FileStream localFileStream = new System.IO.FileStream(localFile, System.IO.FileMode.Create);
            byte[] byteBuffer = new byte[bufferSize];
            // The first read happens before the loop, so a zero-length remote file leaves an empty
            // local file. The -1 set by the inner catch marks a broken transfer for deletion
            // below.
            int bytesRead = ftpStream.Read(byteBuffer, 0, bufferSize);
            try
            {
                while (bytesRead > 0)
                {
                    localFileStream.Write(byteBuffer, 0, bytesRead);
                    bytesRead = ftpStream.Read(byteBuffer, 0, bufferSize);
                }
            }
            catch (System.Exception ex) { Debug.Log(ex); bytesRead = -1; }
            localFileStream.Close();
            if (bytesRead < 0)
                System.IO.File.Delete(localFile);
            ftpStream.Close();
            ftpResponse.Close();
            ftpRequest = null;
        }
        catch (System.Exception ex) { Debug.Log(ex); System.IO.File.Delete(localFile); }
        return;
    }

    /// <summary>
    /// Returns the remote file's size from an FTP SIZE request, or 0 when the request fails. A
    /// caller cannot tell a failure from an empty file.
    /// </summary>
    public long GetLenght(string remoteFile)
    {
        long responseValue;
        try
        {
            var ftpRequest = (System.Net.FtpWebRequest)System.Net.FtpWebRequest.Create(host + remoteFile);
            ftpRequest.Credentials = new System.Net.NetworkCredential(user, pass);
            ftpRequest.UseBinary = true;
            ftpRequest.UsePassive = true;
            ftpRequest.KeepAlive = true;
            ftpRequest.Method = System.Net.WebRequestMethods.Ftp.GetFileSize;
            var ftpResponse = (System.Net.FtpWebResponse)ftpRequest.GetResponse();
            responseValue = ftpResponse.ContentLength;
            ftpResponse.Close();
            return responseValue;
        }
        catch (System.Exception ex) { Debug.Log(ex); }
        return 0L;
    }

}
