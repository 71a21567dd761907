/*
 * Unity component whose Start and Update hooks run no code at all.
 */
using Seltemex.Libs;
using UnityEngine;

public class BigCoinScript : MonoBehaviour
{
  void Start()
  {
    
  }

  void Update()
  {
    
  }
}
