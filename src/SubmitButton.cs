/*
 * Sets the button's text color to black when it starts and does nothing else.
 */
using UnityEngine;

public class SubmitButton : MonoBehaviour 
{
    void Start()
    {
        GetComponent<Renderer>().material.color = Color.black;
    }
    
    void Update()
    {
    }
}
