/*
 * Turns presses and drags on the ground collider into scene actions. A press records its start
 * point in world space and may touch the current garden or cancel a donation. A drag of at least
 * 0.2 world units horizontally scrolls the scene through SimulationInstanceBehaviour.move. A
 * release within 0.1 units counts as a tap: it closes open panels and, outside a garden, activates
 * a bus or sky object under the pointer.
 */
using System;
using DigitalRuby.PyroParticles;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class GroundMove : MonoBehaviour
{
    private const string GARDEN_NAME_INPUT = "GardenName";
    private Vector3 startPos = new Vector3();

    public GroundMove()
    {
    }

    private void Start()
    {
    }

    private void OnMouseDown()
    {
        this.startPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        if (MonoSingleton<SimulationInstanceBehaviour>.Instance.currentGarden != null)
        {
            // Only presses above the y position of the fourth child of the garden's bound count as
            // touching the garden.
            if (this.startPos.y >
                MonoSingleton<SimulationInstanceBehaviour>.Instance.currentGarden.bound.GetChild(3).transform.position
                    .y)
            {
                var id = MonoSingleton<SimulationInstanceBehaviour>.Instance.currentGarden.mInfo.mID.Substring(6);
                Singleton<TouchGardenBehaviour>.Instance.OnTouch(id);
            }
        }
        else if (MonoSingleton<SimulationInstanceBehaviour>.Instance.DonateBox != null)
        {
            MonoSingleton<SimulationInstanceBehaviour>.Instance.DonateBox.cancelDonate();
        }
    }

    private void OnMouseDrag()
    {
        var mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // The offset is measured from the press point, not from the previous frame, so move
        // receives the total drag so far.
        mousePosition -= this.startPos;
        if (Math.Abs(mousePosition.x) < 0.2f) return;
        if (Singleton<DressingRoomBehaviour>.Instance.state !=
            DressingRoomBehaviour.DressingRoomState.Disappear)
            Singleton<DressingRoomBehaviour>.Instance.HidePanel();
        MonoSingleton<SimulationInstanceBehaviour>.Instance.move(mousePosition);
    }

    private void OnMouseUp()
    {
        MonoSingleton<SimulationInstanceBehaviour>.Instance.release();
        var mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        mousePosition -= this.startPos;
        // Example: a release 0.15 units from the press moved nothing, since that is below 0.2, yet
        // it returns here because it is above 0.1. So only release was called.
        if (Math.Abs(mousePosition.x) > 0.1f) return;
        if (!Singleton<DressingRoomBehaviour>.Instance.txtCatName.isFocused)
        {
            Singleton<DressingRoomBehaviour>.Instance.HidePanel();
            var tmpCam = MonoSingleton<SimulationInstanceBehaviour>.Instance.cameraBehaviour.TutorialCamera;
            if (tmpCam != null && tmpCam.activeInHierarchy)
            {
                tmpCam.SetActive(false);
                MonoSingleton<SimulationInstanceBehaviour>.Instance.showUI();
            }

            MonoSingleton<SimulationInstanceBehaviour>.Instance.closePanelItem();
        }


        if (MonoSingleton<SimulationInstanceBehaviour>.Instance.currentGarden == null)
        {
            var point = MonoSingleton<AppManager>.Instance.GetMouseWorldPosition(Camera.main);
            var origin = new Vector3(point.x, point.y, 0f);
            // A zero direction makes the ray test only the colliders at the point. The loop acts
            // on the first hit tagged bus or skyMove and stops there, and any exception from
            // DoChange is ignored.
            var hits = Physics2D.RaycastAll(origin, Vector2.zero);
            foreach (var hitInfo in hits)
                if (hitInfo.transform.tag == "bus")
                {
                    var busController = hitInfo.transform.GetComponent<BusBehaviour>();
                    busController.enable();
                    break;
                }
                else if (hitInfo.transform.tag == "skyMove")
                {
                    try
                    {
                        hitInfo.transform.GetComponent<NewGardenChange>().DoChange();
                    }
                    catch
                    {
                    }

                    break;
                }
        }
    }
}
