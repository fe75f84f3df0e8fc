/*
 * In the Menu scene only, turns each pack banner on at zero scale, then turns it off again and
 * restores unit scale. Every banner ends up hidden at normal scale.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PackEnabler : MonoBehaviour
{
    public Pack[] packs;
    void Awake()
    {
        if (SceneManager.GetActiveScene().name == "Menu")
        {
            foreach (var item in packs)
            {
                item.banner.transform.localScale = Vector3.zero;
                item.banner.SetActive(true);
            }
            foreach (var item in packs)
            {
                item.banner.SetActive(false);
                item.banner.transform.localScale = Vector3.one;
            }
        }
    }
}
