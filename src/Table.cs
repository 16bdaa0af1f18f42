/*
 * Holds a single public flag, underTable, and no behaviour.
 */
using UnityEngine;

public class Table : MonoBehaviour
{
    public bool underTable;
}
