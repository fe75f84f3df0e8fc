/*
 * Builds a list of one CharacterObject per HeroType value, in enum order. Each is loaded by
 * LoadManager.Load from the character path, under a file named after the enum value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI.Extensions.CharacterStore;
using UnityEngine.UI.Extensions.Managers;

namespace SOLID.Managers
{
    class CharactersLoader
    {
        internal List<CharacterObject> DataSet()
        {
            List<CharacterObject> data = new List<CharacterObject>();

            var path = PathManager.GetCharacterPath();

            foreach (HeroType value in Enum.GetValues(typeof(HeroType)))
            {
                string fileName = value.ToString();

                var dataBase = ScriptableObject.CreateInstance<CharacterObject>();

                // The hero type is set before loading, on the instance passed to Load.
                dataBase.characterType = value;

                // The list receives whatever Load returns, while the hide flags on the next line
                // are applied to the instance that was passed in.
                data.Add(LoadManager.Load(dataBase, fileName, path));
                dataBase.hideFlags = HideFlags.HideAndDontSave;
            }

            return data;
        }
    }
}
