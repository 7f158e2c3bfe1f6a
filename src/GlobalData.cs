/*
 * Process-wide values read by several scripts; isTutorial and IsFirstGame are used as 1/0 flags.
 */
using UnityEngine;

public static class GlobalData
{
    public static int IsFirstGame = 1;
    public static int[] Toys = new int[9];

    public static int isTutorial = 1;
}
