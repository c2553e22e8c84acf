/*
 * Plain data for one table: its id, type and grid size.
 */
using UnityEngine;

public class TableModel {
	public int tableId;
	public TableType tableType;
	public int rows;
	public int columns;
}
