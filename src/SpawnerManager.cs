/*
 * Groups placed PlaceItem pieces into grids. Each Matrix holds a rectangular jagged array of items
 * under an id, and MatrixManager keeps the list, adds a new piece one offset away from an existing
 * root piece, grows the grid when needed, then hides the wall objects between neighbouring cells.
 * On the SaveController save event every grid is reduced to cell positions and written as XML to
 * the persistent data folder; on the load event the list is rebuilt and each piece is instantiated
 * again from Resources.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.IO;
using System.Collections.Generic;
using GameItems;
using System.Linq;

[System.Serializable]
public class Matrix : Object
{
    public int id;
    /// <summary>
    /// Rows are i and columns are j; every grid built here has equal row lengths, and the range
    /// checks read the width from row 0 only.
    /// </summary>
    public PlaceItem[][] placeItemMatrix;

    public Matrix()
    {
        this.id = id;
        this.placeItemMatrix = new PlaceItem[1][];
        this.placeItemMatrix[0] = new PlaceItem[1];
    }

    /// <summary>
    /// One-cell grid holding the first piece; NewMatrix also stamps the id onto the item.
    /// </summary>
    public Matrix(int id, PlaceItem item)
    {
        this.id = id;

        this.placeItemMatrix = new PlaceItem[1][];
        this.placeItemMatrix[0] = new PlaceItem[1] { item };
    }

    public Matrix(SerializableMatrix sm)
    {

        this.id = sm.matrixID;
        // Sizes the grid from the saved row count and the first row's length, so the save must
        // contain at least one row.
        this.placeItemMatrix = CreateMatrix(sm.PlaceItemsMatrix.Length, sm.PlaceItemsMatrix[0].Length);
        for(int i = 0; i < sm.PlaceItemsMatrix.Length; ++i)
        {
            for(int j = 0; j < sm.PlaceItemsMatrix[i].Length; ++j)
            {
                // Cells that were empty when saved are written as a zero vector and stay empty.
                if (sm.PlaceItemsMatrix[i][j] == Vector3.zero)
                    continue;
                // Every cell of one saved grid uses the same prefab path under Items and the same
                // rotation; only positions differ per cell.
                GameObject newObjec = Instantiate(Resources.Load("Items/" + sm.path)) as GameObject;
                newObjec.transform.position = sm.PlaceItemsMatrix[i][j];
                newObjec.transform.rotation = sm.rotation;

                PlaceItem pi = newObjec.GetComponent<PlaceItem>();
                this.placeItemMatrix[i][j] = pi;

                pi.matrixId = sm.matrixID;
                pi.Place(true);
            }
        }
    }



    /// <summary>
    /// Reduces the grid to world positions for saving, keeping its shape; null cells become
    /// Vector3.zero.
    /// </summary>
    public static Vector3[][] ToVector3(PlaceItem[][] placeItems)
    {
        Vector3[][] Vector3placeItems = new Vector3[placeItems.Length][];
        for(int i = 0; i < Vector3placeItems.Length; ++i)
        {
            Vector3placeItems[i] = new Vector3[placeItems[i].Length];
        }

        for(int i = 0; i < placeItems.Length; ++i)
        {
            for( int j = 0; j < placeItems[i].Length; j++)
            {
                if (placeItems[i][j] != null)
                    Vector3placeItems[i][j] = placeItems[i][j].transform.position;
                else
                    Vector3placeItems[i][j] = Vector3.zero;
            }
        }
        return Vector3placeItems;
    }


    public PlaceItem[][] CreateMatrix(int newI, int newJ)
    {

        PlaceItem[][] newMatrix = new PlaceItem[newI][];
        for (int i = 0; i < newMatrix.Length; i++)
        {
            newMatrix[i] = new PlaceItem[newJ];
        }
        return newMatrix;
    }

    /// <summary>
    /// Grows the grid when root position plus delta falls outside it. Each axis grows by the size
    /// of its delta, and for a negative delta the old content shifts one cell toward higher indices
    /// so the target lands at index 0. Example: 2x2 grid, root at (0,0), delta (-1, 1): the target
    /// (-1, 1) is out of range, the grid becomes 3x3 and the root moves to (1,0), making the target
    /// (0,1).
    /// </summary>
    public void ExpandMatrix(int iDelta, int jDelta, PlaceItem rootItem)
    {
        Debug.Log("iDelta  " + iDelta);
        Debug.Log("jDelta  " + jDelta);

        MatrixVector2 rootPosition = FindPosition(rootItem, placeItemMatrix);
        int finalPositionI = rootPosition.i + iDelta;
        int finalPositionJ = rootPosition.j + jDelta;

        if (CheckOutOfRange(finalPositionI, finalPositionJ, placeItemMatrix))
        {

            int maxI = this.placeItemMatrix.Length + Mathf.Abs(iDelta);
            int maxJ = this.placeItemMatrix[0].Length + Mathf.Abs(jDelta);


            PlaceItem[][] newMatrix = CreateMatrix(maxI, maxJ);



            int fixI = 0;
            if (iDelta < 0)
            {
                fixI = 1;
            }

            int fixJ = 0;
            if (jDelta < 0)
            {
                fixJ = 1;
            }

            for (int i = 0; i < this.placeItemMatrix.Length; i++)
            {
                for ( int j = 0; j < this.placeItemMatrix[i].Length; j++)
                {
                    newMatrix[i + fixI][j + fixJ] = this.placeItemMatrix[i][j];
                }
            }


            this.placeItemMatrix = newMatrix;
        }
    }

    /// <summary>
    /// Returns null past the last row or past row 0's width instead of throwing; negative indices
    /// are not checked and still throw.
    /// </summary>
    public static PlaceItem GetElementFromArray(int i, int j, PlaceItem[][] mas)
    {
        if (mas.Length - 1 < i)
        {
            return null;
        } else
        {
            if (mas[0].Length - 1 < j)
            {
                return null;
            } else
            {
                return mas[i][j];
            }
        }
    }

    /// <summary>
    /// True for a negative index, a row past the end, or a column past row 0's width.
    /// </summary>
    public bool CheckOutOfRange( int i, int j, PlaceItem[][] mas )
    {
        if (i < 0 || j < 0)
        {
            return true;
        } else
        {
            if (mas.Length - 1 < i)
            {
                return true;
            } else
            {
                if (mas[0].Length - 1 < j)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
    }

    /// <summary>
    /// Places newItem one delta away from rootItem. A zero delta is refused because it would target
    /// the root's own cell, and the root is looked up again after ExpandMatrix because a negative
    /// delta shifts every existing cell.
    /// </summary>
    public void ExpandMatrixWithElement(int iDelta, int jDelta, PlaceItem newItem, PlaceItem rootItem)
    {
        if (iDelta == 0 && jDelta == 0)
        {
            throw new System.Exception("No delta");
        }

        ExpandMatrix(iDelta, jDelta, rootItem);

        MatrixVector2 rootPosition = FindPosition(rootItem, placeItemMatrix);
        Debug.Log(string.Format("NEW rootPositon i : {0} j : {1}", rootPosition.i, rootPosition.j));
        int finalPositionI = rootPosition.i + iDelta;
        int finalPositionJ = rootPosition.j + jDelta;
        Debug.Log("finalPositionI _ " + finalPositionI + "    finalPositionJ _ " + finalPositionJ);

        // An occupied target throws, but any expansion above has already been applied to the grid.
        if (placeItemMatrix[Mathf.Abs(finalPositionI)][Mathf.Abs(finalPositionJ)] != null)
        {
            throw new System.Exception("Try to change existing");
        }

        placeItemMatrix[Mathf.Abs(finalPositionI)][Mathf.Abs(finalPositionJ)] = newItem;
    }

    /// <summary>
    /// Linear scan comparing each cell with item via ==; a missing item is logged and reported as
    /// (0,0), so callers carry on from the top-left cell.
    /// </summary>
    public static MatrixVector2 FindPosition(PlaceItem item, PlaceItem[][] matrix)
    {
        for (int i = 0; i < matrix.Length; i++)
        {
            for (int j = 0; j < matrix[i].Length; j++)
            {
                if (matrix[i][j] == item)
                {
                    return new MatrixVector2(i, j);
                }
            }
        }
        Debug.LogError("matrix not contains " + item);
        return new MatrixVector2(0, 0);
    }

    public static void OutPut(PlaceItem[][] matrix)
    {
        for( int i = 0; i < matrix.Length; ++i)
        {
            string finalString = i.ToString();
            for (int j = 0; j < matrix[i].Length; ++j )
            {
                finalString += "\t\t" + ((GetElementFromArray(i,j, matrix) != null) ? matrix[i][j].transform.position.ToString() : "NULL");
            }

            Debug.Log(finalString);
        }
    }
}

[System.Serializable]
public struct MatrixVector2
{
    public int i;
    public int j;

    public MatrixVector2(int i, int j)
    {
        this.i = i;
        this.j = j;
    }
}

public class MatrixManager : MonoBehaviour
{

    /// <summary>
    /// Set only in Start, so code running in another object's Awake sees it unassigned.
    /// </summary>
    public static MatrixManager instance;
    public List<Matrix> matrixList = new List<Matrix>();

    /// <summary>
    /// Starts a one-cell grid with placeItem and stamps the id onto the item so later pieces can
    /// find this grid.
    /// </summary>
    public void NewMatrix(int id, PlaceItem placeItem)
    {
        Matrix matrix = new Matrix(id, placeItem);
        placeItem.matrixId = id;
        matrixList.Add(matrix);
        Debug.Log(matrix.id);

        Debug.LogError(matrix.placeItemMatrix + " " + matrix.placeItemMatrix.Length);
        foreach (Matrix temp in matrixList)
        {
            Debug.Log(temp);
            Debug.Log(temp.id);
            Debug.Log(temp.placeItemMatrix);
        }

    }

    public Matrix FindMatrixById(int id)
    {
        return matrixList.FirstOrDefault(matrix => matrix.id == id);
    }


    public void PrintMatrix(PlaceItem[][] matrix)
    {
        Debug.Log("___________________________________");
        for (int i = 0; i < matrix.Length; i++)
        {
            string str = string.Empty;
            for (int j = 0; j < matrix[i].Length; j++)
            {
                if (matrix[i][j] != null)
                {
                    str += matrix[i][j].name + "_";
                }
                else
                {
                    str += "null_";
                }
            }
            Debug.Log(str);
        }
        Debug.Log("___________________________________");
    }

    /// <summary>
    /// An ID of 0 starts a new grid holding placeItem alone, under a random id from 0 to 999999
    /// since the int Random.Range excludes its upper bound; rootItem is not used then.
    /// </summary>
    public void NewElement(PlaceItem rootItem, PlaceItem placeItem, int ID, Vector2 delta)
    {
        // delta.y is the row offset (i) and delta.x the column offset (j), each truncated to int;
        // e.g. delta (1, 0) places the piece in the next column of the root's row.
        Debug.Log(string.Format(" deltaI : {0} , deltaJ : {1}", (int)delta.y, (int)delta.x));

        if (ID == 0)
        {
            NewMatrix(Random.Range(0, 1000000), placeItem);
            return;
        }

        else
        {
            Matrix currentMatrix = FindMatrixById(ID);
            Debug.LogWarning("currentMatrix " + currentMatrix);

            Debug.LogWarning("____________ INPUT_MATRIX ___________");
            Matrix.OutPut(currentMatrix.placeItemMatrix);
            Debug.LogWarning("____________ PRE_EXPANDED ___________");
            foreach (Matrix temp in matrixList)
            {
                Debug.Log(temp);
                Debug.Log(temp.id);
                Debug.Log(temp.placeItemMatrix);
            }
            currentMatrix.ExpandMatrixWithElement((int)delta.y, (int)delta.x, placeItem, rootItem);
            Debug.LogWarning("____________ Post_EXPANDED ___________");
            foreach (Matrix temp in matrixList)
            {
                Debug.Log(temp);
                Debug.Log(temp.id);
                Debug.Log(temp.placeItemMatrix);
            }

            placeItem.matrixId = ID;
            WallDelete(currentMatrix.placeItemMatrix);


        }

    }


    /// <summary>
    /// Hides the wall objects on both sides of every shared edge between occupied cells.
    /// activate[3] faces column j-1, [2] faces j+1, [1] faces row i-1 and [0] faces row i+1, so
    /// each item needs at least four entries. Walls are only switched off here, never back on, and
    /// each edge is visited from both sides with the same result.
    /// </summary>
    public void WallDelete(PlaceItem[][] matrix)
    {
        for (int i = 0; i < matrix.Length; ++i)
        {
            for (int j = 0; j < matrix[i].Length; ++j)
            {
                if (matrix[i][j] == null)
                {
                    continue;
                }

                if (j != 0 && matrix[i][j - 1] != null)
                {

                    matrix[i][j].activate[3].SetActive(false);

                    matrix[i][j - 1].activate[2].SetActive(false);
                }
                if (j != matrix[i].Length - 1 && matrix[i][j + 1] != null)
                {
                    matrix[i][j].activate[2].SetActive(false);

                    matrix[i][j + 1].activate[3].SetActive(false);
                }

                if (i != 0 && matrix[i - 1][j] != null)
                {
                    matrix[i][j].activate[1].SetActive(false);

                    matrix[i - 1][j].activate[0].SetActive(false);
                }
                if (i != matrix.Length - 1 && matrix[i + 1][j] != null)
                {
                    matrix[i][j].activate[0].SetActive(false);

                    matrix[i + 1][j].activate[1].SetActive(false);
                }

            }
        }
    }

    void Start()
    {
        instance = this;
    }


    void OnEnable()
    {
        // Save and Loading are tied to the global save and load events only while this component
        // is enabled.
        SaveController.onSave += Save;
        SaveController.onLoad += Loading;
    }

    void OnDisable()
    {
        SaveController.onSave -= Save;
        SaveController.onLoad -= Loading;
    }

    public void Loading()
    {
        // Load yields an empty list when the file is missing or unreadable, which clears the grids
        // below and restores none.
        SerializableMatrix[] serializableMatrices = SaveLoadMatrix.Load().ToArray();
        if (serializableMatrices == null)
        {
            return;
        }

        // Clearing drops only the references; pieces already in the scene are not destroyed here,
        // while every saved piece is instantiated again.
        matrixList.Clear();

        foreach (SerializableMatrix serializableMatrix in serializableMatrices)
        {
            Matrix matrix = new Matrix(serializableMatrix);
            matrixList.Add(matrix);
            WallDelete(matrix.placeItemMatrix);
        }
    }

    public static void Save(List<Matrix> matrixList)
    {

        foreach (Matrix temp in matrixList)
        {
            Debug.Log(temp);
            Debug.Log(temp.id);
            Debug.Log(temp.placeItemMatrix);
        }

        List<SerializableMatrix> serialMatrix = matrixList.Select(matrix => new SerializableMatrix(matrix.placeItemMatrix, matrix.id)).ToList();
        SaveLoadMatrix.Save(serialMatrix);
    }

    public void Save()
    {

        Debug.LogError("__________________SAVE");
        Debug.Log(matrixList);
        Debug.Log(matrixList.Count);
        foreach (Matrix temp in matrixList)
        {
            Debug.Log(temp);
            Debug.Log(temp.id);
            Debug.Log(temp.placeItemMatrix);
        }

        List<SerializableMatrix> serialMatrix = matrixList.Select(matrix => new SerializableMatrix(matrix.placeItemMatrix, matrix.id)).ToList();
        SaveLoadMatrix.Save(serialMatrix);
    }
}

static class SaveLoadMatrix
{
    static readonly string filename = "matrix.xml";
    static string fullPath
    {
        get
        {
            // Kept with the other save files (a path into the project folder exists only in the editor).
            return UnityEngine.Application.persistentDataPath + "/" + filename;
        }
    }

    /// <summary>
    /// Save the XML file to "path"
    /// </summary>
    public static void Save(List<SerializableMatrix> serialMatrix)
    {
        // FileMode.Create replaces any existing file, so each save writes the full list from
        // scratch.
        XmlSerializer serializer = new XmlSerializer(typeof(List<SerializableMatrix>));
        FileStream fs = new FileStream(fullPath, FileMode.Create);
        serializer.Serialize(fs, serialMatrix);
        fs.Close();
        UnityEngine.Debug.Log("Serialization...");
        UnityEngine.Debug.Log("fullPath = " + fullPath);
    }

    /// <summary>
    /// Serializes objectToWrite to filePath, appending instead of overwriting when append is true;
    /// the writer is closed in finally even if serialization throws.
    /// </summary>
    public static void WriteToXmlFile<T>(string filePath, T objectToWrite, bool append = false) where T : new()
    {
        TextWriter writer = null;
        try
        {
            var serializer = new XmlSerializer(typeof(T));
            writer = new StreamWriter(filePath, append);
            serializer.Serialize(writer, objectToWrite);
        }
        finally
        {
            if (writer != null)
                writer.Close();
        }
    }

    /// <summary>
    /// Any failure, such as a missing file or malformed XML, is swallowed: value types get their
    /// default and reference types a fresh new T(), so a List comes back empty rather than null.
    /// </summary>
    public static T ReadFromXmlFile<T>(string filePath) where T : new()
    {
        TextReader reader = null;
        try
        {
            var serializer = new XmlSerializer(typeof(T));
            reader = new StreamReader(filePath);
            return (T)serializer.Deserialize(reader);
        }
        catch (System.Exception)
        {
            if (default(T) != null)
                return default(T);
            return new T();
        }
        finally
        {
            if (reader != null)
                reader.Close();
        }
    }

    public static List<SerializableMatrix> Load()
    {
        return ReadFromXmlFile<List<SerializableMatrix>>(fullPath);
    }
}
