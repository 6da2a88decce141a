using UnityEngine;

// The mark that the map shows for this object; drawing it is the renderer's.
public class IndicateObjOnMap : MonoBehaviour
{
	public Color Color;
	public Vector3 Scale;
}
