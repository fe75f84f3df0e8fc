/*
 * Deactivates its object lifeTime seconds after each enable. Disabling stops the timer, so every
 * re-enable starts the full wait again.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Таймер для эффектов стрельбы винтовки 
/// </summary>
public class LifeTime : MonoBehaviour
{
    [SerializeField] private float lifeTime = 5;

    private Coroutine routine;

    private void OnEnable() {
        routine = StartCoroutine(Work());
    }

    private void OnDisable() {
        StopCoroutine(routine);
    }

    IEnumerator Work() {
        yield return new WaitForSeconds(lifeTime);
        gameObject.SetActive(false);
    }
}
