/*
 * Keeps a vertical layout of pooled cells in step with a count: a subclass supplies NumberOfCells
 * and UpdateCell, and Refresh adds cells when there are too few, deactivates surplus ones into a
 * pool, then calls UpdateCell with each cell's position. Pooled cells are reactivated before any
 * new instance is made.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public abstract class UIList<TCell> : MonoBehaviour where TCell : Component
{
    public VerticalLayoutGroup verticalLayout;
    [SerializeField]
    private TCell cellPrefab;

    protected List<TCell> cells = new List<TCell>(10);
    private List<TCell> pooledCells = new List<TCell>(10);

    public abstract int NumberOfCells();
    public abstract void UpdateCell(int index, TCell cell);

    protected UIList() { }

    public void Refresh()
    {
        int existingCount = cells.Count;
        int numCells = NumberOfCells();

        if (existingCount < numCells)
        {
            int addCount = numCells - existingCount;
            for (int i = 0; i < addCount; ++i)
            {
                AddCell();
            }
        }
        else if (numCells < existingCount)
        {
            int removeCount = existingCount - numCells;
            for (int i = 0; i < removeCount; ++i)
            {
                // Surplus cells are always taken from the front, so indexes passed to UpdateCell
                // shift down; e.g. five cells refreshed to three pool the first two.
                PushPooledCell(0);
            }
        }

        ReloadCells();
    }

    private void AddCell()
    {
        TCell cell;
        if (pooledCells.Count > 0)
        {
            cell = PopPooledCell();
        }
        else
        {
            cell = Instantiate(cellPrefab);
            // Only new instances are parented under the layout; pooled ones keep their parent.
            cell.name = cell.name.Replace("(Clone)", string.Empty);
            cell.transform.SetParent(verticalLayout.transform);
        }

        // Flatten the cell onto the layout plane (z = 0).
        cell.transform.localPosition = (Vector2)cell.transform.localPosition;

        int cellIndex = cells.Count;
        // Named by position when added; names are not updated when front cells are pooled later.
        cell.name = string.Format("Cell{0}", cellIndex);
        cell.transform.localScale = Vector3.one;
        cells.Add(cell);
    }

    public void RemoveAllCells()
    {
        while (cells.Count > 0)
        {
            PushPooledCell(0);
        }
    }

    public void ClearAllCells()
    {
        // Unlike RemoveAllCells, this forgets both lists and destroys every child of the layout,
        // pooled cells included.
        cells.Clear();
        pooledCells.Clear();

        if (verticalLayout != null)
        {
            Transform vh = verticalLayout.transform;
            for (int i = 0; i < vh.childCount; i++)
            {
                // Destroy takes effect at the end of the frame, so childCount stays the same while
                // this loop runs.
                Destroy(verticalLayout.transform.GetChild(i).gameObject);
            }
        }
    }

    private void ReloadCells()
    {
        for (int i = 0; i < cells.Count; i++)
        {
            UpdateCell(i, cells[i]);
        }
    }

    private void PushPooledCell(int cellIndex)
    {
        cells[cellIndex].gameObject.SetActive(false);
        pooledCells.Add(cells[cellIndex]);
        cells.RemoveAt(cellIndex);
    }
    private TCell PopPooledCell()
    {
        pooledCells[0].gameObject.SetActive(true);
        cells.Add(pooledCells[0]);
        pooledCells.RemoveAt(0);
        return cells[cells.Count - 1];
    }
}
