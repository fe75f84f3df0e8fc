/*
 * Swings a transform back and forth around Z by sampling an animation curve, and lowers it a step
 * each time the swing reaches an extreme. When networked, only the master client picks the random
 * start phase and triggers each step, and it broadcasts them by RPC so every client runs the same
 * motion. Offline, the same methods are called directly. Update does nothing until StartMove sets
 * startMove, and then waits delay seconds more.
 */
using UnityEngine;

using Photon.Pun;
using Photon.Realtime;

public class AxeRotator : MonoBehaviour
{
    public float delay;

    public Transform toRotate;
    public AnimationCurve curve;

    public float timeMod;
    public float angleMod;

    public int moveTimes = 5;
    /// <summary>
    /// Starts true, so the swing must first pass back through the ±10 degree band before any step
    /// down. ChangePos sets it and the near-zero check clears it, which allows one step per swing.
    /// </summary>
    private bool changed = true;
    public float deltaY;

    private float time;
    private float startY;
    private float rotZ;
    private bool startMove;

    private PhotonView photonView;

    private float delayTime = 0;

    void Start()
    {
        photonView = GetComponent<PhotonView>();

        startY = toRotate.localPosition.y;

        // Gives 0 or 1, because the integer overload of Random.Range excludes the max. It is
        // picked once here and sent to every client.
        int rnd = Random.Range(0, 2);

        if(PhotonNetwork.IsConnected)
        {
            if(PhotonNetwork.IsMasterClient)

            photonView.RPC("StartMove", RpcTarget.All, rnd);
        } 
        else
        {
            StartMove(rnd);
        }
    }

    [PunRPC]
    private void StartMove(int rnd)
    {
        startMove = true;
        if (rnd == 0)
        {
            // Starts the curve at input 0.5 instead of 0. For example, with timeMod 2, time
            // becomes 0.25 s, and 0.25 * 2 = 0.5.
            time = 0.5f / timeMod;
        }
    }

    void Update()
    {
        if (startMove)
        {
            
            delayTime += Time.deltaTime;

            if (delayTime < delay)
            {
                return;
            }
            
            time += Time.deltaTime;

            float val = curve.Evaluate(time * timeMod);

            rotZ = val * angleMod;
            toRotate.rotation = Quaternion.Euler(0, 0, rotZ);

            if (rotZ >= 90 || rotZ <= -90)
            {
                if (changed == false)
                {
                    _ChangePos();
                }
            }

            if(rotZ <= 10 && rotZ >= -10 && changed == true)
            {
                changed = false;
            }
        }
    }

    private void _ChangePos()
    {
        if (PhotonNetwork.IsConnected)
        {
            if (PhotonNetwork.IsMasterClient)
                
                photonView.RPC("ChangePos", RpcTarget.All);
        }
        else
        {
            ChangePos();
        }
    }
    
    [PunRPC]
    private void ChangePos()
    {
        // For example, deltaY 5 with moveTimes 5 lowers the pivot by 1 local unit per step.
        float dy = deltaY / moveTimes; 

        toRotate.localPosition += new Vector3(0, -dy);
        changed = true;
    }
}
