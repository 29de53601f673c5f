/*
 * XML-serializable snapshot of a placement matrix. It keeps the item ID, matrix ID and rotation of
 * the first non-null item, plus the positions converted by Matrix.ToVector3.
 */
using UnityEngine;
using System.Linq;
using System.Xml.Serialization;
using GameItems;
using System;

[XmlRootAttribute("SerializableMatrix")]
[Serializable]
public struct SerializableMatrix
{
	public int itemID;
	public int matrixID;
	public Quaternion rotation;
	
	public Vector3[][] PlaceItemsMatrix;
	public string path
	{
		get
		{
			return GameItems.DB_Core.IdToName(itemID);
		}
	}
	
	public SerializableMatrix(GameItems.PlaceItem[][] placeItemsMatrix, int matrixId)
	{
		// LINQ First throws InvalidOperationException if no row is non-null, or if the first
		// non-null row holds no non-null item.
		PlaceItem item = placeItemsMatrix.First(x => x != null).First(x => x != null);
		itemID = item.items[0].id;
		matrixID = item.matrixId;
		rotation = item.transform.rotation;
		PlaceItemsMatrix = Matrix.ToVector3(placeItemsMatrix);
	}
	
	public static Matrix Cast(SerializableMatrix source)
	{
		return new Matrix(source);
	}
}
