/*
 * Sends Select to the direct child matching go and UnSelect to every other direct child of this
 * transform.
 */
using UnityEngine;

public class SelectChild : MonoBehaviour
{
    public void Select(GameObject go)
    {
        foreach (Transform child in transform)
        {
            if (child.gameObject == go)
            {
                child.gameObject.SendMessage("Select");
            }
            else
            {
                child.gameObject.SendMessage("UnSelect");
            }
        }
    }
}
