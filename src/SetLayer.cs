/*
 * Gives every Renderer on this object and its active children the same sorting layer and order;
 * SetLayerIndex can be called again later.
 */
using UnityEngine;

public class SetLayer : MonoBehaviour {
    public string layerName;
    public int sortingOrder;
    private void Start()
    {
        SetLayerIndex();
    }
    public void SetLayerIndex()
    {
        Renderer[] rendererList;
        rendererList = GetComponentsInChildren<Renderer>();
        for (int i = 0; i < rendererList.Length; i++)
        {
            rendererList[i].sortingLayerName = layerName;
            rendererList[i].sortingOrder =sortingOrder;
        }
    }
}
