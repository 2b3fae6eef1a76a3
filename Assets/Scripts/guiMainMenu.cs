using System;
using UnityEngine;

[global::System.Serializable]
public class guiMainMenu : global::UnityEngine.MonoBehaviour {
    public guiMainMenu()
    {
    }
    public virtual void OnGUI()
    {
    }
    public virtual void Main()
    {
    }
}
