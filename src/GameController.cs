/*
 * Controller deriving from BaseController with an empty constructor.
 */
using UnityEngine;

public class GameController : BaseController
{
    public GameController()
    {

    }
}
