using System.Collections.Generic;
using UnityEngine;

//===============================
//ZoningController.cs
//Controller class for Zoning page.
//Date-18-12-2018 
//===============================

public class ZoningController : Singleton<ZoningController>
{
	/// <summary>
	/// Needs at least one entry before ApplyZoning, since FindZoningData divides by its count.
	/// </summary>
	List<ZoningData> m_ZoningDataList;

	//ZoningView class reference.
	ZoningView m_ZoningView;

	//count for special table data.
	int specialZoneLevelCount = -1;

	//Reference for currentZoningData from gameFlowController.
	ZoningData currentZoningData;
	/// <summary>
	/// Open method to initialize Zones.
	/// </summary>
	public void Open()
	{
		m_ZoningDataList = new List<ZoningData>();
		m_ZoningView = new ZoningView();
		m_ZoningView.Open();
	}

	/// <summary>
	/// Close.
	/// </summary>
	public void Close()
	{

	}

	/// <summary>
	/// Add a new Data to list of zones
	/// </summary>
	/// <param name="data">Data.</param>
	public void AddZoningData(ZoningData data)
	{
		m_ZoningDataList.Add(data);
		// Recounted on every add so the all-special check always matches the list.
		CalculateSpecialLevelZones();
	}

	/// <summary>
	/// Return the current zoning data and checking for special table.
	/// </summary>
	public void ApplyZoning()
	{
		ZoningData data=null;
		var levelModel = GamePlayData.CurrenLevelModel;
		// A positive zoneID picks that theme directly and is treated as a bonus level; otherwise
		// the level id picks it.
		if (levelModel.zoneID> 0)
		{
			//Getting zone-data from zoneID(by default will return first).
			data = FindZoningData(levelModel.zoneID);
		}
		else
		{
			//Getting Zone-data for level.
			data = FindZoningDataForLevel(levelModel.levelId);
		}
		currentZoningData=data;
		m_ZoningView.ApplyZoning(data,levelModel.zoneID>0);
	}	

	private ZoningData FindZoningDataForLevel(int level)
	{
		//Trying to get particular level data.
		var zoneData=FindZoningData(level);

		//If zone is flagged as special zone
		//call with next level data.
		if(zoneData.m_TableColors.m_SpecialTable && specialZoneLevelCount < m_ZoningDataList.Count)
		{
			return FindZoningDataForLevel(level+1);
		}
		return zoneData;
	}

	/// <summary>
	/// Finding data for particular level.
	/// </summary>
	/// <returns>The zoning data.</returns>
	/// <param name="id">Identifier.</param>
	public ZoningData FindZoningData(int id)
	{	
		//Calculating index position. 
		int index=(id-1)%(m_ZoningDataList.Count);
		// Ids start at 1: with 4 entries, id 1 gives index 0 and id 6 gives 5 % 4 = 1.
		return m_ZoningDataList[index];
	}

	/// <summary>
	/// used in GameplayController class
	/// </summary>
	/// <returns>The tile glow color.</returns>
	public Color GetTileGlowColor()
	{
		return m_ZoningView.GetZoneGlowColor(GamePlayData.CurrenLevelModel.tableId);
	}

	/// <summary>
	/// Calculates the special level zones.
	/// Count for special zone tables.
	/// </summary>
	public void CalculateSpecialLevelZones()
	{
		int specialZoneCount=0;
		for (int i = 0; i < m_ZoningDataList.Count; i++) {
			if(m_ZoningDataList[i].m_TableColors.m_SpecialTable)
			{
				specialZoneCount++;
			}
		}
		specialZoneLevelCount = specialZoneCount;
	}

	/// <summary>
	/// returning the turf color of the current tables
	/// used in GameplayController class
	/// </summary>
	/// <returns>The turf color.</returns>
	public Color GetTurfColor()
	{
		if (currentZoningData != null)
		{
			return currentZoningData.m_TableColors.m_TruffColor;
		}
		// White until ApplyZoning has stored a theme.
		return Color.white;
	}

}
