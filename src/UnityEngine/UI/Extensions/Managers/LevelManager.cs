/*
 * Runs a level load through an intermediate "Load" scene on a self-created object that survives
 * scene changes. A static entry point creates the object, which shows the Load scene, waits three
 * seconds, hands the level index to the onPlayGame callback and then destroys itself. During a
 * cancellable load the back key can abort to the Menu scene. Every scene loaded while the object
 * lives passes the stored id to the AvatarManager.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UnityEngine.UI.Extensions.Managers
{
    internal class LevelManager : MonoBehaviour
    {
        /// <summary>
        /// Level index set by InnerLoad and read by OnLevelFinishedLoading.
        /// </summary>
        internal int id;
        Scene scene;
        /// <summary>
        /// True only during a cancellable load; it gates the back-key check in Update.
        /// </summary>
        bool isLoading = false;
        /// <summary>
        /// Static, so one callback is shared by every load; it receives the index when the wait
        /// ends.
        /// </summary>
        internal static OnPlayGame onPlayGame;

        void Awake()
        {
            scene = SceneManager.GetSceneByName("Load");
        }

        void Start()
        {
            SceneManager.sceneLoaded += OnLevelFinishedLoading;
        }

        void OnDestroy()
        {
            SceneManager.sceneLoaded -= OnLevelFinishedLoading;
        }
        private void Update()
        {
            // The back key aborts only a cancellable load, and only when CustomMenu is 4 or more.
            if (isLoading)
                if (Input.GetKeyDown(KeyCode.Escape))
                    if (PlayerGlobalSettings.Instance.CustomMenu >= 4)
                        Cansel(true);
        }

        /// <summary>
        /// Stopping coroutines first keeps InnerLoad from reaching onPlayGame; with useLoadScene
        /// true, the Menu scene is loaded before this object is destroyed.
        /// </summary>
        internal void Cansel(bool useLoadScene = false)
        {
            StopAllCoroutines();
            isLoading = false;
            if (useLoadScene)
            {
                SceneManager.LoadScene("Menu");
            }
            Destroy(gameObject);
        }

        /// <summary>
        /// Uses InnerLoad's default canBackspace of true, so this load can be cancelled; index 2
        /// also starts the label swap.
        /// </summary>
        internal static void LoadGame(int index)
        {
            GameObject gameObject = new GameObject("LevelManager");
            LevelManager lm = gameObject.AddComponent<LevelManager>();
            lm.StartCoroutine(lm.InnerLoad(index));
            if (index == 2)
            {
                lm.StartCoroutine(lm.LocalizeSearchingLabel());
            }
        }

        /// <summary>
        /// By default the load cannot be cancelled, and it fades into the Load scene through
        /// FaderToLevel.
        /// </summary>
        internal static void LoadGameWithFader(int index, bool canBackspace = false)
        {
            GameObject gameObject = new GameObject("LevelManager");
            LevelManager lm = gameObject.AddComponent<LevelManager>();
            lm.StartCoroutine(lm.InnerLoad(index, canBackspace));
        }

        IEnumerator InnerLoad(int index, bool canBackspace = true)
        {
            if (canBackspace)
            {
                isLoading = true;
            }

            // Keeps this object alive across the switch to the Load scene so the coroutine can
            // finish.
            DontDestroyOnLoad(this.gameObject);

            this.id = index;

            if (canBackspace)
            {
                SceneManager.LoadScene("Load");
            }
            else
            {
                FindObjectOfType<FaderToLevel>().FadeToLevel("Load", false, false);
            }

            // Scaled time, so a zero Time.timeScale stalls the load here.
            yield return new WaitForSeconds(3);

            if (onPlayGame != null)
            {
                onPlayGame(index);
            }
            isLoading = false;
            Destroy(gameObject);
        }

        private IEnumerator LocalizeSearchingLabel()
        {
            // Waits briefly in real time so the Load scene's objects exist before the scan.
            yield return new WaitForSecondsRealtime(0.01f);

            GGManager.Log("Character ssss");

            var allObjects = UnityEngine.Object.FindObjectsOfType(typeof(GameObject)) as GameObject[];

            foreach (GameObject go in allObjects)
            {
                var textObj = go.GetComponentsInChildren<Text>(true);

                for (int i = 0; i < textObj.Length; i++)
                {
                    GGManager.Log("PlayGame text:" + textObj[i].text);
                    // Only an exact match of the English label is replaced with the localized
                    // text, and inactive children are searched too.
                    if (textObj[i].text == "SEARCHING FOR ENEMY...") textObj[i].text = "搜索对手...";
                }
            }
        }

        private void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
        {
            AvatarManager avatarManager = FindObjectOfType<AvatarManager>();
            // Ids 2 and 5 skip the avatar level update.
            if (id != 2 && id != 5)
                avatarManager.SetLevelID(id);

        }
    }
}
