/*
 * Empty MonoBehaviour with only an explicit parameterless constructor.
 */
using UnityEngine;

public class Piece : MonoBehaviour
{
    public Piece()
    {

    }
}
