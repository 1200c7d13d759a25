using UnityEngine;

/// <summary>
/// Has no fields and empty methods, so it adds no runtime behaviour.
/// </summary>
public class ShowBG : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }
    
    // Update is called once per frame
    void Update()
    {
    }
}
