/*
 * Watches the Health on this object and, on the first frame it is zero or below, logs a
 * scene-specific tutorial step and broadcasts "winPanel" once. At start it also replaces several
 * English tutorial labels across the scene with fixed replacement strings.
 */
using System;
using Ragdoll.HealthSystem;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class TutorialEnd : MonoBehaviour
{
    private Health health;
    private bool end;

    void Start()
    {
        health = GetComponent<Health>();
        GGManager.Log("TutorialEnd Start ------------" + gameObject.name);
        // Searches active GameObjects and their inactive Text children; a replaced label stops
        // matching, so repeat visits change nothing.
        foreach (var obj in GameObject.FindObjectsOfType(typeof(GameObject)) as GameObject[])
        {
            var txts = obj.GetComponentsInChildren<Text>(true);
            for (int i = 0; i < txts.Length; i++)
            {
                if (txts[i].text == "How to disarm")
                {
                    txts[i].text = "如何解除武器";
                }
                else if (txts[i].text == "disarm")
                {
                    txts[i].text = "解除";
                }
                else if (txts[i].text == "teleport")
                {
                    txts[i].text = "传送";
                }
                else if (txts[i].text == "take me")
                {
                    txts[i].text = "拿起我";
                }
                else if (txts[i].text == "kill")
                {
                    txts[i].text = "击败";
                }
            }
        }
    }

    private void Update()
    {
        // end makes this one-shot even though health stays at or below zero on every later frame.
        if (health.health <= 0 && !end)
        {
            // Only "Tutorial_3.1" and "Tutorial_3.2" log a step; other scenes just broadcast.
            if (SceneManager.GetActiveScene().name == "Tutorial_3.1")
                if (AnalyticsModuleManager.instance != null)
                    AnalyticsModuleManager.instance.devToDev.LogTutorialStep(18);
            if (SceneManager.GetActiveScene().name == "Tutorial_3.2")
                if (AnalyticsModuleManager.instance != null)
                    AnalyticsModuleManager.instance.devToDev.LogTutorialStep(23);
            end = true;
            Messenger<bool>.Broadcast("winPanel", false);
        }
    }
}
