/*
 * Behaviour of one minesweeper cell. It tracks whether it holds a bomb and whether it is covered
 * or flagged, counts adjacent bombs found by short raycasts, and reacts to taps according to the
 * GameManager's current state. A tap either toggles a flag, raises the BOMB event, or opens the
 * cell. Opening a cell with no adjacent bombs opens its covered neighbours after short random
 * delays, so empty regions spread outward as a cascade. Each uncovered cell adds to the manager's
 * uncovered count, which GameManager checks against the board size to detect a win. CheckBombs
 * must run after all bombs are placed.
 */
using System.Collections;
using System.Collections.Generic;
using ValriTec;
using UnityEngine;

namespace renbeRen
{
    public class CellBehavior : MonoBehaviour
    {
        public bool hasBomb;

        /// <summary>
        /// Number of bomb cells among the neighbours found by CheckBombs. A value of 0 makes Open
        /// cascade.
        /// </summary>
        public int bombsAround = 0;

        public GameObject textObject;
        public GameObject flagMark;
        public GameObject bomb;
        public GameObject bombExplossion;

        public Material coveredMaterial;

        public Material openedMaterial;

        public bool covered = true;
        public bool canTap = true;

        public bool marked = false;

        /// <summary>
        /// Seconds left before tapping is re-enabled after a drag. Every frame that still drags
        /// resets it to 0.1.
        /// </summary>
        float dragTime = 0;

        /// <summary>
        /// Neighbouring cell objects gathered by CheckBombs. Open walks this list to cascade.
        /// </summary>
        List<GameObject> neighbours = new List<GameObject>();

        private GameManager manager;

        // Use this for initialization
        void Start()
        {
            covered = true;
            canTap = true;
            gameObject.GetComponentInChildren<Renderer>().material = coveredMaterial;
            // The manager is looked up once here and then used by every tap and flag handler.
            manager = FindObjectOfType<GameManager>();
        }

        // Update is called once per frame
        void Update()
        {
            // Flag visibility is copied from marked every frame instead of only when it changes.
            if (marked)
            {
                flagMark.GetComponent<Renderer>().enabled = true;
            }
            else
            {
                flagMark.GetComponent<Renderer>().enabled = false;
            }

            // A press that moves pans the board, so its release is no tap.
            if (Input.GetMouseButton(0) && (Input.GetAxis("Mouse X") != 0 || Input.GetAxis("Mouse Y") != 0))
            {
                canTap = false;
                dragTime = 0.1f;
            }

            if (!canTap && !Input.GetMouseButton(0))
            {

                // Tapping is blocked while the finger stays down and until dragTime runs out, then re-enabled.
                dragTime -= Time.deltaTime;
                if (dragTime < 0)
                {
                    canTap = true;
                }
            }

        }

        public void CheckBombs()
        {
            bombsAround = 0;

            // A fresh list lets a repeated call count from scratch instead of adding to earlier
            // results.
            neighbours = new List<GameObject>();

            // Eight probes, one per adjacent direction. Ray normalises each direction, so every
            // probe, diagonals included, reaches at most 1 unit.
            CheckNeighbour(Vector3.left + Vector3.up);
            CheckNeighbour(Vector3.left + Vector3.down);
            CheckNeighbour(Vector3.right + Vector3.up);
            CheckNeighbour(Vector3.right + Vector3.down);
            CheckNeighbour(Vector3.left);
            CheckNeighbour(Vector3.right);
            CheckNeighbour(Vector3.up);
            CheckNeighbour(Vector3.down);
        }

        void CheckNeighbour(Vector3 direction)
        {
            Ray ray = new Ray(transform.position, direction);

            RaycastHit hit = new RaycastHit();

            if (Physics.Raycast(ray, out hit, 1))
            {
                CellBehavior cb = hit.collider.gameObject.GetComponent<CellBehavior>();
                if (cb)
                {
                    // The Contains check stops a cell that two probes both hit from being counted
                    // twice.
                    if (!neighbours.Contains(hit.collider.gameObject))
                    {
                        neighbours.Add(hit.collider.gameObject);
                        if (cb.hasBomb)
                        {
                            bombsAround++;
                        }
                    }
                }

            }
        }

        public void Explode()
        {
            // This fires the BOMB transition, which only exists from PLAYING; that transition
            // calls ExplodeAllBombs, which explodes this cell too.
            manager.ProcessEvent("BOMB");
        }

        public IEnumerator CreateExplossion()
        {
            // A random delay of up to 1.5 s staggers the explosions across all bomb cells.
            yield return new WaitForSeconds(1.5f * Random.value);

            // The bomb and the explosion effect are both placed 2 units along -z from the cell.
            GameObject go = Instantiate(bomb, transform.position + Vector3.back * 2, transform.rotation);
            go.transform.parent = transform;

            // The explosion effect is destroyed after 0.5 s; the bomb object stays parented to the
            // cell.
            Destroy(Instantiate(bombExplossion, transform.position + Vector3.back * 2, transform.rotation), 0.5f);
        }

        void PutFlag()
        {
            // Only covered cells take flags. Each toggle moves the manager's currentFlags by one,
            // which keeps the flag counter in step.
            if (covered)
            {
                if (marked)
                {
                    marked = false;
                    manager.currentFlags--;
                }
                else
                {
                    marked = true;
                    manager.currentFlags++;
                }
            }
        }

        /// <summary>
        /// This callback fires only when press and release land on the same collider. canTap also
        /// filters out releases that end a drag.
        /// </summary>
        void OnMouseUpAsButton()
        {
            if (canTap)
                OnTap();
        }

        public void OnTap()
        {
            // Taps count only in PLAYING or MARK_FLAG. manager.flagging, which those states set,
            // decides between placing a flag and revealing.
            if (manager.stateMachine.CurrentState.name == "PLAYING" || manager.stateMachine.CurrentState.name == "MARK_FLAG")
            {

                if (manager.flagging)
                {
                    PutFlag();
                }
                else
                {
                    // Flagged cells ignore reveal taps, so a flagged bomb cannot be set off by
                    // tapping it.
                    if (!marked)
                    {
                        if (hasBomb)
                        {
                            Explode();
                        }
                        else
                        {
                            Open();
                        }
                    }
                }
            }
        }

        public void Open()
        {
            // Returning on already-opened cells stops the cascade from revisiting them. This keeps
            // uncovered exact and ends the spread.
            if (!covered)
                return;

            if (!marked)
            {
                // uncovered feeds GameManager's win test, which fires once uncovered plus maxBombs
                // reaches rows times cols.
                manager.uncovered++;

                covered = false;

                if (bombsAround <= 0)
                {
                    foreach (GameObject neigh in neighbours)
                    {
                        CellBehavior cb = neigh.GetComponent<CellBehavior>();
                        if (cb.covered)
                        {
                            // Each neighbour is opened by a coroutine on this cell after its own
                            // delay, rather than by a direct recursive call in the same frame.
                            StartCoroutine("OpenNeigbour", neigh);
                        }
                    }
                    transform.Translate(0, 0, 2);
                }
                else
                {
                    GameObject go = Instantiate(textObject, transform.position, transform.rotation);

                    go.GetComponent<TextBehavior>().points = bombsAround;
                    // Counts 1 to 7 each get a colour. A count of 8 matches no case and keeps the
                    // TextMesh's existing colour.
                    switch (bombsAround)
                    {
                        case 1: go.GetComponent<TextMesh>().color = new Color(0.2F, 0.2F, 1, 1); break;
                        case 2: go.GetComponent<TextMesh>().color = new Color(0, 0.75F, 0, 1); break;
                        case 3: go.GetComponent<TextMesh>().color = Color.red; break;
                        case 4: go.GetComponent<TextMesh>().color = new Color(0, 0, 0.75F, 1); break;
                        case 5: go.GetComponent<TextMesh>().color = Color.yellow; break;
                        case 6: go.GetComponent<TextMesh>().color = Color.cyan; break;
                        case 7: go.GetComponent<TextMesh>().color = Color.magenta; break;
                    }

                    transform.Translate(0, 0, 2);
                }

                gameObject.GetComponentInChildren<Renderer>().material = openedMaterial;
            }
            else
            {
                // A flagged cell is not opened itself, but if it has no adjacent bombs it still
                // passes the cascade to its covered neighbours.
                if (bombsAround <= 0)
                {
                    foreach (GameObject neigh in neighbours)
                    {
                        CellBehavior cb = neigh.GetComponent<CellBehavior>();
                        if (cb.covered)
                        {
                            StartCoroutine("OpenNeigbour", neigh);
                        }
                    }
                }
            }
        }

        public IEnumerator OpenNeigbour(GameObject neigh)
        {
            // The delay falls between 0.01 and 0.15 s, so a cascade ripples outward unevenly
            // instead of all at once.
            yield return new WaitForSeconds(0.14F * Random.value + 0.01F);
            neigh.GetComponent<CellBehavior>().Open();
        }
    }
}
