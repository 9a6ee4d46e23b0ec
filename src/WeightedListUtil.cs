/*
 * Picks an index by weight: it draws a number within the weights' total, then walks the list
 * subtracting each weight until the draw falls within one. The int version compares with <, the
 * float version with <=.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public static class WeightedListUtil
{
    public static int GetRandomWeightIndex(IEnumerable<int> weights, Func<int, int, int> randomGenerator)
    {
        // Weights is enumerated for the sum, the count and each ElementAt, so it has to yield the
        // same sequence every time.
        int weightsSum = weights.Sum();
        int count = weights.Count();
        // The max is exclusive, so each index takes as many draws as its weight.
        int random = randomGenerator(0, weightsSum);

        for (int i = 0; i < count; i++)
        {
            int currentWeight = weights.ElementAt(i);
            if (random < currentWeight)
            {
                return i;
            }
            else
            {
                random -= currentWeight;
            }
        }

        return -1;
    }

    public static int GetRandomWeightIndex(IEnumerable<float> weights, Func<float, float, float> randomGenerator)
    {
        float weightsSum = weights.Sum();
        int count = weights.Count();
        float random = randomGenerator(0, weightsSum);

        for (int i = 0; i < count; i++)
        {
            float currentWeight = weights.ElementAt(i);
            // With weights 1 and 3, a draw equal to the full sum of 4 leaves 3, which still
            // matches index 1.
            if (random <= currentWeight)
            {
                return i;
            }
            else
            {
                random -= currentWeight;
            }
        }

        return -1;
    }
}
