/*
 * Moves background layers sideways as the camera moves to give a parallax effect. Each frame it
 * compares the camera with its position from the last frame, shifts each layer's x by the camera's
 * x change times PercentFollow (with or against it, depending on Direction), and then stores the
 * new camera position. When ParalaxDistance is set, only layers within 20 units of the camera
 * move.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class ParalaxProperties
{
	public Transform Paralax;
	public bool Direction;
	/// <summary>
	/// Used as a plain multiplier, not divided by 100. For example, a camera move of +2 in x with
	/// 0.5 adds 1 to the layer when Direction is true and subtracts 1 when it is false.
	/// </summary>
	[Range(0, 100)] public float PercentFollow = .5f;
}

public class Paralax : MonoBehaviour
{
	public ParalaxProperties[] paralaxPro;
	public Camera MainCamera;

	protected Vector3 defaultPosition;
    public bool ParalaxDistance;

    // Use this for initialization
    void Start () {
		defaultPosition = MainCamera.transform.position;
	}
	
	// Update is called once per frame
	void Update () {
		// A move along y or z alone still enters the loop, but the x change is zero, so no layer
		// moves.
		if (defaultPosition != MainCamera.transform.position)
		{
			for (int i = 0; i < paralaxPro.Length; i++)
			{
                if(ParalaxDistance)
                {
                    // Measured in 3D from the layer to the camera, so depth counts toward the 20.
                    if (Vector3.Distance(paralaxPro[i].Paralax.position, MainCamera.transform.position) < 20)
                    {
                        if (paralaxPro[i].Direction)
                        {
                            paralaxPro[i].Paralax.position = new Vector3((MainCamera.transform.position.x - defaultPosition.x) * (paralaxPro[i].PercentFollow) + paralaxPro[i].Paralax.position.x, paralaxPro[i].Paralax.position.y, paralaxPro[i].Paralax.position.z);
                        }
                        else
                        {
                            paralaxPro[i].Paralax.position = new Vector3(paralaxPro[i].Paralax.position.x - (MainCamera.transform.position.x - defaultPosition.x) * (paralaxPro[i].PercentFollow), paralaxPro[i].Paralax.position.y, paralaxPro[i].Paralax.position.z);
                        }
                    }
                }
                else
                {
                    if (paralaxPro[i].Direction)
                    {
                        paralaxPro[i].Paralax.position = new Vector3((MainCamera.transform.position.x - defaultPosition.x) * (paralaxPro[i].PercentFollow) + paralaxPro[i].Paralax.position.x, paralaxPro[i].Paralax.position.y, paralaxPro[i].Paralax.position.z);
                    }
                    else
                    {
                        paralaxPro[i].Paralax.position = new Vector3(paralaxPro[i].Paralax.position.x - (MainCamera.transform.position.x - defaultPosition.x) * (paralaxPro[i].PercentFollow), paralaxPro[i].Paralax.position.y, paralaxPro[i].Paralax.position.z);
                    }
                }
            }
			// Keeps the latest position as the baseline, so each frame applies only that frame's
			// change.
			defaultPosition = MainCamera.transform.position;
		}
	}
}
