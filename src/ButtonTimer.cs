/*
 * Component whose Start and Update hooks are empty, so it adds no behaviour.
 */
using UnityEngine;

public class ButtonTimer : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
    }
}
