/*
 * Picks an index at random, with a chance proportional to its integer weight.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameTool
{
    public static int Inder(List<int> ProbabilityValue)
    {
        float num = 0f;
        for (int i = 0; i < ProbabilityValue.Count; i++)
        {
            num += (float)ProbabilityValue[i];
        }
        new Random();
        // Example: weights [1, 3] give a total of 4. A roll of 2.5 is not below 1 and drops to
        // 1.5, which is below 3, so index 1 is returned, as it is for any roll from 1 to 4.
        float num2 = UnityEngine.Random.Range(0f, num);
        for (int j = 0; j < ProbabilityValue.Count; j++)
        {
            // A zero weight is never chosen while any weight is positive, because the remaining
            // roll never goes negative.
            if (num2 < (float)ProbabilityValue[j])
            {
                return j;
            }
            num2 -= (float)ProbabilityValue[j];
        }
        // Reached only when no bucket caught the roll: all weights zero gives the last index, and
        // an empty list gives -1.
        return ProbabilityValue.Count - 1;
    }
}
