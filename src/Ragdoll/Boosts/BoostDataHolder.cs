/*
 * Persists one BoostData under a fixed file name in the application's persistent data folder.
 * InitializeData writes the passed asset when no file exists yet, and otherwise loads the file,
 * returning a new runtime instance either way. Once the file exists, changes to the asset in the
 * inspector are ignored until SaveData rewrites the file. The asset a caller passes has no effect
 * once the file exists.
 */
using System.IO;
using UnityEngine;

namespace Ragdoll.Boosts {
    /// <summary>
    /// <para>Pass data and this class will find if the data exist, load or create new one</para>
    /// </summary>
    static class BoostDataHolder
    {
        /// <summary>
        /// The path and the file name are joined by plain concatenation, so the directory must end
        /// with a slash.
        /// </summary>
        static class BoostPath
        {
            /// <summary>
            /// Json data
            /// </summary>
            static string fileName = "BData";

            /// <summary>
            /// Json data path
            /// </summary>
            /// <returns></returns>
            internal static string GetPath()
            {
                // The persistent data path is a writable folder per platform that survives between
                // runs.
                return Application.persistentDataPath + "/Save/Data/";
            }

            /// <summary>
            /// Json data file name
            /// </summary>
            /// <returns></returns>
            internal static string GetFileName()
            {
                return fileName;
            }
        }

        static class BoostDataSaveLoad
        {
            /// <summary>
            /// The values are read into locals first, because the data parameter is then pointed at
            /// a new instance.
            /// </summary>
            internal static BoostData Save(BoostData data)
            {
                string fileName = BoostPath.GetFileName();
                float antigravityWorkTime = data.antigravityWorkTime;
                float gravity = data.gravity;
                float jetWorkTime = data.jetWorkTime;
                BoostData.Basic basicShield = data.BasicShield;
                BoostData.Lightning lightningShield = data.LightningShield;
                BoostData.Spines spinesShield = data.SpinesShield;
                BoostData.Mirror mirrorShield = data.MirrorShield;
                float firstAidHp = data.firstAidHp;
                float amebaHp = data.amebaHp;
                float amebaSpeed = data.amebaSpeed;
                float amebaWorkTime = data.amebaWorkTime;
                float amebaDamage = data.amebaDamage;

                // Writing into a new instance leaves the passed asset unmodified.
                data = ScriptableObject.CreateInstance<BoostData>();
                data.name = fileName;
                data.antigravityWorkTime = antigravityWorkTime;
                data.gravity = gravity;
                data.jetWorkTime = jetWorkTime;
                data.BasicShield = basicShield;
                data.LightningShield = lightningShield;
                data.SpinesShield = spinesShield;
                data.MirrorShield = mirrorShield;
                data.firstAidHp = firstAidHp;
                data.amebaHp = amebaHp;
                data.amebaSpeed = amebaSpeed;
                data.amebaWorkTime = amebaWorkTime;
                data.amebaDamage = amebaDamage;
                LoadManager.SaveBinary(data, fileName, BoostPath.GetPath());
                // HideAndDontSave keeps the runtime copy out of the hierarchy and out of saved
                // scenes.
                data.hideFlags = HideFlags.HideAndDontSave;
                return data;
            }

            /// <summary>
            /// The incoming value is ignored; a new instance is created and handed to LoadBinary.
            /// </summary>
            internal static BoostData Load(BoostData data)
            {
                string fileName = BoostPath.GetFileName();
                data = ScriptableObject.CreateInstance<BoostData>();
                data.name = fileName;
                data = LoadManager.LoadBinary(data, fileName, BoostPath.GetPath());
                data.hideFlags = HideFlags.HideAndDontSave;
                return data;
            }
        }

        /// <summary>
        /// <para>Pass data and this class will find if the data exist, load or create new one</para>
        /// </summary>
        /// <returns></returns>
        internal static BoostData InitializeData(BoostData data)
        {
            // If data is null, Load runs even when no file exists.
            if (!File.Exists(BoostPath.GetPath() + BoostPath.GetFileName()) && data != null)
            {
                return data = BoostDataSaveLoad.Save(data);
            }

            return data = BoostDataSaveLoad.Load(data);
        }

        //Use it after you made changes to scriptable file
        internal static BoostData SaveData(BoostData data)
        {
            return BoostDataSaveLoad.Save(data);
        }

        internal static BoostData LoadData(BoostData data)
        {
            return BoostDataSaveLoad.Load(data);
        }
    }
}
