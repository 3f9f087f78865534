/*
 * When a press lands on this object's collider in either simulation scene, cancels any open donate
 * box and closes the item panel.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DialogPreventRaycastBehaviour : MonoBehaviour
{

  void OnMouseDown()
  {
    if (SceneManager.GetActiveScene().name == "State_Simulation" || SceneManager.GetActiveScene().name == "State_Simulation_Sky")
    {
      if (SimulationInstanceBehaviour.Instance.DonateBox != null)
      {
        SimulationInstanceBehaviour.Instance.DonateBox.cancelDonate();
        SimulationInstanceBehaviour.Instance.closePanelItem();
      }
    }

  }
}
