/*
 * Looks up the infection needed for each of three levels of a continent from a fixed table, with
 * one row per unlock order from 0 to 8. Indices outside 0–8 for the row or 0–2 for the column
 * throw IndexOutOfRangeException.
 */
using UnityEngine;

public static class TG_InfectionProgressModifier {

    private static readonly int[,] infectionProgressArray = new int[9, 3] { {2,3,3},
                                                                            {2,3,3},
                                                                            {2,3,4},
                                                                            {2,3,4},
                                                                            {3,4,4},
                                                                            {3,4,4},
                                                                            {3,4,5},
                                                                            {3,4,5},
                                                                            {3,4,5}
                                                                    };

    public static int GetInfectionMaxForLevel(int level, int continentUnlockOrder) {
        // The parameters are in the opposite order to the table: the row is continentUnlockOrder
        // and the column is level.
        return infectionProgressArray[continentUnlockOrder, level];
    }
    public static int GetTotalInfection(int continentUnlockOrder) {
        int result;
        // Sums the row's three columns, so unlock order 2 gives 2 + 3 + 4 = 9.
        result  = infectionProgressArray[continentUnlockOrder, 0] + 
                  infectionProgressArray[continentUnlockOrder, 1] + 
                  infectionProgressArray[continentUnlockOrder, 2];
        return result;
    }
}
