/*
 * Holds the title and description texts that BoardScript fills for one entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoardItem : MonoBehaviour
{
    public Text ETitle;
    public Text EDescription;
}
