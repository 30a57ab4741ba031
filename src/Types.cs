using UnityEngine;
using System;

[Serializable]
public class Types : MonoBehaviour {	
}
