/*
 * An empty MonoBehaviour whose Start and Update do nothing.
 */
using UnityEngine;

public class NewRightItemPrefab : MonoBehaviour 
{
  void Start()
  {
  }

  void Update()
  {

  }
}
