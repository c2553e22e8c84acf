/*
 * The constructor builds a fixed pool of maxHurdles hidden hurdle objects once. AddHurdleModel
 * stores block data by table id. SetupHurdles shows the first N pooled objects on the current
 * stage's blocked cells and hides the rest. Only boss stages whose table has a model get hurdles,
 * and GamePlayData.CurrenLevelModel must be set before SetupHurdles runs.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows pooled hurdles on the cells that the hurdle data blocks for the current boss stage's table.
/// </summary>
public class HurdleController : GamePlayStateBaseController
{
    private GameControllerRefs gameControllerRefs;
    private Dictionary<int, HurdleModel> hurdleModelDict;
    private List<GameObject> hurdlesList;
    private List<int> blockedIndexList;

    public List<int> BlockedIndexList { get { return blockedIndexList; } }

    public HurdleController()
    {
        gameControllerRefs = Singleton<GameRefs>.Instance.gameControllerRefs;
        hurdleModelDict = new Dictionary<int, HurdleModel>();
        hurdlesList = new List<GameObject>();
        blockedIndexList = new List<int>();

        for (int i = 0; i < GameConstants.maxHurdles; i++)
        {
            GameObject hurdle = Instantiate(gameControllerRefs.hurdlePrefab, gameControllerRefs.hurdlesContainer);
            hurdle.SetActive(false);
            hurdlesList.Add(hurdle);
        }
    }

    public void AddHurdleModel(HurdleModel model)
    {
        // Dictionary.Add throws ArgumentException when two models share a tableId.
        hurdleModelDict.Add(model.tableId, model);
    }

    public void SetupHurdles()
    {
        LevelModel levelModel = GamePlayData.CurrenLevelModel;
        // A new list is made on each call, so a list fetched earlier through BlockedIndexList
        // keeps the old stage's cells.
        blockedIndexList = new List<int>();

        HurdleModel model = hurdleModelDict.GetValue(levelModel.tableId);
        if (levelModel.levelType == LevelType.Boss && model != null)
        {
            blockedIndexList.AddRange(model.blockedIndexes);
        }

        for (int i = 0; i < hurdlesList.Count; i++)
        {
            // Blocked cells beyond the pool size get no object, but they stay in BlockedIndexList.
            bool isUsed = i < blockedIndexList.Count;
            hurdlesList[i].SetActive(isUsed);
            if (isUsed)
            {
                // Cells are numbered row by row. With 5 columns, index 12 is column 12 % 5 = 2 and
                // row 12 / 5 = 2, so the hurdle is placed at x 2, z -2.
                hurdlesList[i].transform.localPosition = new Vector3(blockedIndexList[i] % levelModel.columns, 0, -(blockedIndexList[i] / levelModel.columns));
            }
        }
    }
}
