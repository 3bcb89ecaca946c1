/*
 * Shared static limits for the number of visible crystal slots.
 */
using UnityEngine;

public class UserConstant : MonoBehaviour
{
    //水晶的可視區塊上限
    public static int VISIBLE_CRYSTAL_MAX_SIZE = 8;
    //水晶的可視區塊實際值
    public static int CURRENT_VISIBLE_CRYSTAL_SIZE = 7;
}
