using UnityEngine;

//===============================
//ZoningView.cs.
//View for Zoning screen--will use for Debugging.
//Date-18-12-2018 
//===============================

public class ZoningView
{
	Camera m_MainCamera;
	ZoningRefs m_ZoningRefs;

	/// <summary>
	/// Open.
	/// </summary>
	public void Open()
	{
		// Open must run before ApplyZoning, which uses both fields.
		m_ZoningRefs=Object.Instantiate (Resources.Load<ZoningRefs> ("Zoning"));
		m_MainCamera = Camera.main;
	}

	/// <summary>
	/// Close.
	/// </summary>
	public void Close ()
	{
		GameObject.Destroy (m_ZoningRefs);
	}

	/// <summary>
	/// Applies the zoning using zoneID and BackgroundColor.
	/// </summary>
	/// <param name="data">Data.</param>
	public void ApplyZoning(ZoningData data,bool isBonusLevel)
	{
		m_MainCamera.backgroundColor = data.m_BackgroundColor;
		//Applying zone.
		m_ZoningRefs.Index=(data.m_ZoneID-1);

		//Updating the materials.
		m_ZoningRefs.UpdateTableMaterials(data.m_TableColors,isBonusLevel);
	}

	private int ClampIndex(int index,int maxLength)
	{
		return Mathf.Clamp(index,0,maxLength-1);
	}

	public Color GetZoneGlowColor(int tableNumber)
	{
		// Table numbers wrap around the glow list, e.g. with 3 colours table 4 uses colour 1.
		return m_ZoningRefs.m_TableTileGlowColor[tableNumber %m_ZoningRefs.m_TableTileGlowColor.Length];
	}
}
