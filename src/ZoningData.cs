using UnityEngine;

//===============================
//ZoningData.cs
//Container class for ZoningData.
//Date-18-12-2018 
//===============================

public class ZoningData
{
	//ZoneID.
	public int m_ZoneID;
	//Background Color.
	public Color m_BackgroundColor;
	//TableColors.
	public TableColors m_TableColors;
}
