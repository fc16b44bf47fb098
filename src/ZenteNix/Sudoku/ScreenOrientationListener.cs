/*
 * Polls the device orientation every frame. Only when it crosses between portrait and landscape
 * does it record the new state, raise OrientationChanged, set the Animator's lefthanded and
 * landscape bools, and send OnOrientationChanged to the GameObject's components. Face-up,
 * face-down and unknown orientations keep the previous state.
 */
using System;
using UnityEngine;

namespace ZenteNix.Sudoku
{
  public class ScreenOrientationListener : MonoBehaviour
  {
    private bool lefthanded;

    public ScreenOrientationListener()
    {
      this.OrientationChanged += _ => { };
      // The listener starts as portrait, so a device already held in landscape triggers a change
      // on the first Update.
      this.Landscape = false;
    }

    public Action<ScreenOrientationListener> OrientationChanged { get; set; }
    public bool Landscape { get; private set; }
    public bool Lefthanded
    {
      get
      {
        return this.lefthanded;
      }
      set
      {
        this.lefthanded = value;
        // Reapplying the current orientation updates the animator's lefthanded bool without any
        // rotation, and it also raises the event and sends the message.
        this.UpdateOrientation(this.Landscape);
      }
    }

    private void Update()
    {
      switch (Input.deviceOrientation)
      {
        case DeviceOrientation.Portrait:
        case DeviceOrientation.PortraitUpsideDown:
          if (Landscape)
          {
            UpdateOrientation(false);
          }
          break;

        case DeviceOrientation.LandscapeLeft:
        case DeviceOrientation.LandscapeRight:
          if (!Landscape)
          {
            UpdateOrientation(true);
          }
          break;

        default:
          break;
      }
    }

    private void UpdateOrientation(bool landscape)
    {
      Landscape = landscape;
      OrientationChanged(this);

      // The orientation change drives which assets to use from the Animator.
      var animator = this.GetComponent<Animator>();
      if (animator != null)
      {
        animator.SetBool("lefthanded", this.lefthanded);
        animator.SetBool("landscape", landscape);
      }

      // Fire a message signaling a change in device orientation.
      SendMessage("OnOrientationChanged", Landscape, SendMessageOptions.DontRequireReceiver);
    }
  }
}
