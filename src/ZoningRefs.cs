using UnityEngine;

//===============================
//ZoningRefs.cs.
//Reference for material and related stuff.
//Date-18-12-2018 
//===============================

public class ZoningRefs : MonoBehaviour
{
	//Material for Table surface color.
	public Material[] m_TableTruffMaterials;

	//Material for Table borders.
	public Material[] m_TableBordersMaterial;

	//Colors for TableColors.
	public TableColors[] m_TableColors;

	//colors for Table Glow.
	public Color[] m_TableTileGlowColor;

	//The index.
	[SerializeField, HideInInspector]
	int m_Index=0;

	public int Index
	{
		get{
			return m_Index;
		}
		set{
			m_Index=value;
		}
	}

	/// <summary>
	/// Updates the table materials with the current active material
	/// </summary>
	public void UpdateTableMaterials()
	{
		// Wraps the index into range, e.g. with 5 colours index 7 becomes 2.
		m_Index=m_Index % m_TableColors.Length;
		//Assign Table materials.
		UpdateTableMaterials(m_TableColors [m_Index],false);
	}

	public void UpdateTableMaterials(TableColors tableColors,bool isBonusLevel)
	{
		//Border color for outer-border which is black-mostly.
		m_TableBordersMaterial[1].SetColor("_Color",tableColors.m_OuterBorderColor);

		// Bonus levels only recolour the outer border; turf, inner border and pocket keep their
		// earlier colours.
		if (!isBonusLevel)
		{
			for (int i = 0; i < m_TableTruffMaterials.Length; i++)
			{
				//Turf color for TableTurfMaterials.
				m_TableTruffMaterials[i].SetColor ("_Color", tableColors.m_TruffColor);
			}

			//Border color for InnerBorder which is the main outline of table.
			m_TableBordersMaterial[0].SetColor("_Color",tableColors.m_InnerBorderColor);

			//Turf color for pocketBorder.
			m_TableBordersMaterial[2].SetColor("_Color",tableColors.m_PocketTruffColor);
		}	
	}

	/// <summary>
	/// testing the next material for table
	/// this is for just testing the materials
	/// </summary>
	public void NextMaterial()
	{
		m_Index += 1;
		UpdateTableMaterials();
	}

	/// <summary>
	/// testing the Previous material for table
	/// this is for just testing the materials
	/// </summary>
	public void PreviousMaterial()
	{
		m_Index -= 1;
		if (m_Index < 0)
		{
			// Wraps below zero to the end, e.g. with 5 colours -1 becomes 4.
			m_Index = m_TableColors.Length + m_Index;
		}
		UpdateTableMaterials();
	}
}
