/*
 * Keeps CameraController instances keyed by int. It listens to the camera manager's CamerasChanged
 * event through OnCamerasChanged.
 */
using System;
using System.Collections.Generic;

namespace App.Imaging;
public partial class CameraRegistry : ICameraSelector
{
	private ICameraManager manager;
	private Dictionary<int, CameraController> controllers;
	public CameraRegistry (ICameraManager cameraManager)
	{
		manager = cameraManager;
		controllers = new  Dictionary<int, CameraController> ();
		cameraManager.CamerasChanged += new  EventHandler (OnCamerasChanged);
		return;
	}

}
