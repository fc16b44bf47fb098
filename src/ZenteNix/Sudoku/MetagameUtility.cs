/*
 * Holds two helpers. One is a component whose Awake deactivates three platform objects and then
 * activates the Android one, falling back to the default object only when no Android object is
 * assigned. The other is an asset that maps names to resource ids.
 */
using System;
using System.Linq;
using UnityEngine;

namespace ZenteNix.Sudoku
{
  public class PlatformExclusiveObject : MonoBehaviour
  {
    [SerializeField]
    private GameObject iosObject;

    [SerializeField]
    private GameObject androidObject;

    [SerializeField]
    private GameObject defaultObject;

    #region Unity Methods
    private void Awake()
    {
      // Initialize all options to inactive.
      SetObjectActive(this.iosObject, false);
      SetObjectActive(this.androidObject, false);
      SetObjectActive(this.defaultObject, false);

      // SetObjectActive reports whether the object exists; iosObject is only ever deactivated.
      if (!SetObjectActive(androidObject, true))
      {
        SetObjectActive(this.defaultObject, true);
      }
    }
    #endregion

    private bool SetObjectActive(GameObject obj, bool activeState)
    {
      if (obj != null)
      {
        obj.SetActive(activeState);
        return true;
      }
      return false;
    }
  }

  public class PlayServicesResources : ScriptableObject
  {
    [System.Serializable]
    public class Entry
    {
      public string Name;
      public string ResourceId;
    }

    [SerializeField]
    private Entry[] entries;

    public string GetResourceIdByName(string name)
    {
      // The first matching entry wins if names repeat, and a missing name returns null.
      var entry = this.entries.FirstOrDefault(x => x.Name == name);
      return entry != null ? entry.ResourceId : null;
    }
  }
}
