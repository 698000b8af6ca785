/*
 * Pairs stars from two star lists by nearest position, then drops pairs whose offset does not fit
 * the rest. CalculatePairs asks FindBestMatch for the closest B star to each A star and keys the
 * result by that B index, so each B star ends up in at most one pair. RemoveBadPairs then filters
 * the survivors using the mean and standard deviation of their A-to-B vectors.
 */
using System.Collections.Generic;
using Ixsalin.Core;

namespace Ixsalin.Image
{
   /// <summary>
   /// Match two image stars together
   /// </summary>
   public class StarMatcher
   {
      #region Public Methods
      /// <summary>
      /// Calulates the stars in pairs based on distance
      /// </summary>
      /// <param name="setA"></param>
      /// <param name="setB"></param>
      /// <returns></returns>
      public static IArray<IStarPair> CalculatePairs(IArray<IImageStar> setA, IArray<IImageStar> setB)
      {
         // Keyed by the index of the matched star in setB, so two A stars that land on the same B
         // star share one entry.
         Dictionary<int, IStarPair> pairs = new Dictionary<int, IStarPair>();
         int countA = setA.Count;
         int countB = setB.Count;
         // FindBestMatch indexes setB with its result, so an empty setB must be caught here.
         if (countA == 0 || countB == 0)
         {
            return new SimpleArray<IStarPair>();
         }
         for (int iA = 0; iA < countA; iA++)
         {
            int iBest;
            var newPair = FindBestMatch(setA[iA], setB, out iBest);
            IStarPair oldPair;
            // Keeps the closer claimant. For example, if a0 and a1 both pick b2 at distances 3 and
            // 1, a1 replaces a0. An equal distance keeps the earlier A star.
            if (pairs.TryGetValue(iBest, out oldPair))
            {
               if (newPair.Distance < oldPair.Distance)
               {
                  pairs[iBest] = newPair;
               }
            }
            else
            {
               pairs.Add(iBest, newPair);
            }
         }
         SimpleArray<IStarPair> rets = new SimpleArray<IStarPair>();
         // Order here follows the dictionary's enumeration, not setA's order.
         rets.AddRange(pairs.Values);
         //try remove bad pairs
         return RemoveBadPairs(rets);         
      }
      #endregion

      #region Private Static Methods
      /// <summary>
      /// Finds the best match for a star within a set of stars
      /// </summary>
      /// <param name="a"></param>
      /// <param name="setB"></param>
      /// <param name="iBest"></param>
      /// <returns></returns>
      static IStarPair FindBestMatch(IImageStar a, IArray<IImageStar> setB, out int iBest)
      {
         // Stays -1 only if no distance is below double.MaxValue; setB must be non-empty here,
         // which CalculatePairs ensures.
         iBest = -1;
         double distBest = double.MaxValue;
         int countB = setB.Count;
         for (int iB = 0; iB < countB; iB++)
         {
            var b = setB[iB];
            double distTest = a.Position.DistanceTo(b.Position);
            // Strict comparison, so on a tie the lowest B index wins.
            if (distTest < distBest)
            {
               distBest = distTest;
               iBest = iB;
            }
         }
         return new StarPair(a, setB[iBest], distBest);
      }

      /// <summary>
      /// Applies the same X and Y statistics to every pair, so a single far-off pair also shifts
      /// the mean and SD used to judge the others.
      /// </summary>
      static IArray<IStarPair> RemoveBadPairs(IArray<IStarPair> pairs)
      {
         Stats statsX = new Stats();
         Stats statsY = new Stats();
         foreach (var pair in pairs)
         {
            statsX.AddData(pair.VectorAB.DX);
            statsY.AddData(pair.VectorAB.DY);
         }
         double meanX = statsX.Mean;
         double sdX = statsX.SD;
         double meanY = statsY.Mean;
         double sdY = statsY.SD;
         SimpleArray<IStarPair> ret = new SimpleArray<IStarPair>();
         foreach (var pair in pairs)
         {
            // A pair survives only if Equation.Compare reports In for both DX and DY against their
            // mean and SD.
            if (Equation.Compare(pair.VectorAB.DX, meanX, sdX) == InEquality.In)
            {
               if (Equation.Compare(pair.VectorAB.DY, meanY, sdY) == InEquality.In)
               {
                  ret.Add(pair);
               }
            }
         }
         return ret;
      }
      #endregion
   }
}
