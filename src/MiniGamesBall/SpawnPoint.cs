/*
 * One row of shapes. Spwan fills it with pooled shapes spread across the width. MoveNext advances
 * the row index and, after maxCount steps, moves the row back to its original position. EndMove
 * lets each shape react once the row stops. Release and RemoveShape take shapes out of the Shapes
 * list, which GameMgrBall.CheckGameOver reads directly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MiniGamesBall
{
    public class SpawnPoint : MonoBehaviour
    {
        [SerializeField]
        private int      index;
        public  List<Shape> Shapes;

        public  float    intervalX=0.02f;
        
        public  int      Index
        {
            get
            {
                return index;
            }
            set
            {
                // Index 0 hides the row and any other value shows it; the object is also renamed
                // to the index.
                index               = value;
                gameObject.SetActive(index!=0);
                gameObject.name     = index.ToString();
            }
        }

        public void  MoveNext(int  maxCount,Vector3 originalPos)
        {
            // Example with maxCount 8: index 7 becomes 8, which moves the row to originalPos and
            // sets Index to 0, hiding it. The next call takes 0 to 1 and shows it again.
            int tempIndex = ++index;
            if (tempIndex == 1)
            {
                gameObject.SetActive(true);
            }

            if(tempIndex == maxCount)
            {
                transform.position  = originalPos;
                tempIndex           = 0;
            }
            Index                   = tempIndex;
        }

        public void  EndMove()
        {
            if (Shapes != null && Shapes.Count > 0)
            {
                foreach(var shape in Shapes)
                {
                    if(shape != null)
                    {
                        shape.EndMove();
                    }
                }
            }
        }

        public void  SetPosition(Vector3 pos)
        {
            transform.position      = pos;
        }

        public void  Release()
        {
            // Returns each remaining shape to its own type's pool, skipping null slots left by
            // CheckGameOver, then empties the list.
            for (int i = 0; Shapes != null && i < Shapes.Count;i++)
            {
                if (Shapes[i]!=null)
                    GameMgrBall.Instance.ObjectPoolManager.ReturnItem(Shapes[i].Type.ToString(), Shapes[i].gameObject);
            }
            Shapes.Clear();
        }

        public void  Spwan(ShapeType[] shapeTypes,SpwanManager manager)
        {
            // Splits x from 0.05 to 5.5 into equal slots, one per shape. Each shape goes to a
            // random x in its slot, kept clear of the slot's right edge and of the previous shape
            // by its radius R.
            float startX            = 0.05f;
            float endX              = 5.5f;
            Shapes                  = new List<Shape>(shapeTypes.Length);
            float areaWidth         = (endX - startX) * 1.0f / shapeTypes.Length;
            float posX              = startX;
            for (int i = 0; i < shapeTypes.Length;i++)
            {
                // Parented to the row so it moves with it; the x computed below is local to the
                // row.
                GameObject shapeObject      = GameMgrBall.Instance.ObjectPoolManager.Get(shapeTypes[i].ToString());
                shapeObject.transform.SetParent(transform);
                Shape shape                 = shapeObject.GetComponent<Shape>();
                Shapes.Add(shape);
                shape.SetColors(GameMgrBall.Instance.cellColors, GameMgrBall.Instance.colorStep);
                shape.SetSpawnPoint(this);
                // The int Random.Range excludes its upper bound, so +1 makes the manager's max
                // count reachable.
                int initialCellCount        = UnityEngine.Random.Range(manager.currentMinCellCount, manager.currentMaxCellCount + 1);
                shape.SetScores(initialCellCount);

                float shapeRCircular        = shape.R;
                // Example: 3 types give slots about 1.817 wide. A circle (R 0.462) in the first
                // slot lands between 0.512 and about 1.355. posX becomes that x plus 0.462, and
                // the next shape adds its own R on top.
                float posx                  = UnityEngine.Random.Range(posX + shapeRCircular, (i + 1) * areaWidth - shapeRCircular);
                posX                        = posx + shapeRCircular;
                shapeObject.transform.localPosition  = new Vector3(posx, 0, 0);
                shape.SetPositon(shapeObject.transform.position);
            }
        }

        public void RemoveShape( Shape  s)
        {
            // A shape not in the list is ignored.
            if(Shapes!=null && Shapes.Contains(s))
            {
                Shapes.Remove(s);
            }
        }
    }
}
