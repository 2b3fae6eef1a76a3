/*
 * Unity component whose OnGUI and Main methods are empty and virtual, so subclasses can override
 * them.
 */
using System;
using UnityEngine;

[Serializable]
public class guiMainMenu : MonoBehaviour {
    public virtual void OnGUI()
    {
    }
    public virtual void Main()
    {
    }
}
