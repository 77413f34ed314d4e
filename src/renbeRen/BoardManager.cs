/*
 * Builds a minesweeper grid of rows by cols cell prefabs as children of this object and scatters
 * maxBombs bombs at random. It then has every cell count its neighbouring bombs and fits the
 * camera's pan limits to the board. CreateBoard needs rows, cols and maxBombs set first, and
 * ExplodeAllBombs walks the cells array that CreateBoard fills.
 */
using UnityEngine;

namespace renbeRen
{
    public class BoardManager : MonoBehaviour
    {
        public int rows;
        public int cols;
        public int maxBombs;

        private GameObject[,] cells;

        public GameObject cellPrefab;

        public void CreateBoard()
        {
            cells = new GameObject[rows, cols];

            // Integer division centres the grid on this transform. For 9 by 9 the offset is (-4,
            // -4), so cell x positions run from -4 to 4.
            Vector3 offset = new Vector3(-cols / 2, -rows / 2, 0.0f);

            for (int y = 0; y < rows; y++)
            {
                for (int x = 0; x < cols; x++)
                {
                    // Cell (y, x) is placed x units right and y units up from the offset corner,
                    // using this object's rotation.
                    cells[y, x] = Instantiate(cellPrefab,
                                                           offset + transform.position +
                                                           Vector3.right * x +
                                                           Vector3.up * y,
                                                           transform.rotation);
                    cells[y, x].transform.parent = transform;
                }
            }

            int bombsToCreate = maxBombs;

            // Picks that land on an already-bombed cell are retried. The limit stops the loop
            // after one million picks even if bombsToCreate has not reached zero.
            int limit = 1000000;

            while (bombsToCreate > 0 && limit > 0)
            {
                int y = Random.Range(0, rows);
                int x = Random.Range(0, cols);

                GameObject cell = cells[y, x];

                CellBehavior cb = cell.GetComponent<CellBehavior>();

                if (!cb.hasBomb)
                {
                    cb.hasBomb = true;
                    bombsToCreate--;
                }

                limit--;
            }

            // Counting starts only after every bomb is placed, because each cell reads its
            // neighbours' hasBomb.
            for (int y = 0; y < rows; y++)
            {
                for (int x = 0; x < cols; x++)
                {
                    cells[y, x].GetComponent<CellBehavior>().CheckBombs();
                }
            }

            RBCameraPinchZoom rbPinch = Camera.main.GetComponent<RBCameraPinchZoom>();
            // maxLimit is the negated minLimit, so the limits are symmetric, each set 5 units
            // inside the board's half-size.
            rbPinch.minLimit = new Vector3(-cols / 2f + 5, -rows / 2 + 5, -100f);
            rbPinch.maxLimit = -Camera.main.GetComponent<RBCameraPinchZoom>().minLimit;
            rbPinch.Refresh();
        }

        public void ExplodeAllBombs()
        {
            for (int y = 0; y < rows; y++)
            {
                for (int x = 0; x < cols; x++)
                {
                    CellBehavior cb = cells[y, x].GetComponent<CellBehavior>();
                    if (cb.hasBomb)
                    {
                        // Each bomb cell runs its own coroutine, which waits a random delay before
                        // spawning its explosion.
                        cb.StartCoroutine("CreateExplossion");
                    }
                }
            }
        }
    }
}
