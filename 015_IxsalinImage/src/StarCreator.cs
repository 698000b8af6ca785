using System.Collections.Generic;
using Ixsalin.Core;

namespace Ixsalin.Image
{
   /// <summary>
   /// Planner to create stars by adding star image lines
   /// </summary>
   class StarCreator
   {
      #region Fields
      private SimpleArray<StarBox> newRegions;
      private SimpleArray<StarBox> activeRegions;
      private SimpleArray<StarBox> confirmedRegions;
      private SimpleArray<IImageStar> stars;
      private SimpleArray<StarBox> addedBoxes;
      #endregion

      #region Constructor
      /// <summary>
      /// Class constructor
      /// </summary>
      public StarCreator()
      {
         newRegions = new SimpleArray<StarBox>();
         activeRegions = new SimpleArray<StarBox>();
         confirmedRegions = new SimpleArray<StarBox>();
         stars = new SimpleArray<IImageStar>();
         addedBoxes = new SimpleArray<StarBox>();
      }
      #endregion

      /// <summary>
      /// Resets this star creator
      /// </summary>
      public void Reset()
      {
         newRegions.Clear();
         activeRegions.Clear();
         confirmedRegions.Clear();
         stars = new SimpleArray<IImageStar>();
      }

      /// <summary>
      /// Restart the process on a new line
      /// </summary>
      /// <param name="lineNum"></param>
      public void StartNewLine(int lineNum)
      {
         foreach (StarBox region in activeRegions)
         {
            if (region.IsCombo)
            {
               if (region.EndLine == lineNum - 1)
               {
                  confirmedRegions.Add(region);
               }
               else 
               {
                  if (region.IsValid)
                  {
                     stars.Add(region.CreateStar());
                  }
               }
            }
            else
            {
               if (region.IsValid)
               {
                  stars.Add(region.CreateStar());
               }
            }
         }
         //move activeregions -> stars
         //move confirmed regions -> active
         //move new regions -> active
         //empty new and confirmed regions
         activeRegions.Clear();
         activeRegions.AddRange(newRegions);
         activeRegions.AddRange(confirmedRegions);
         newRegions.Clear();
         confirmedRegions.Clear();
      }

      /// <summary>
      /// Adds a region found on the given line
      /// </summary>
      /// <param name="lineID"></param>
      /// <param name="region"></param>
      public void AddRegion(int lineID, StarLineRegion region)
      {
         addedBoxes.Clear();
         int count = activeRegions.Count;
         for (int i = 0; i < count; i++)
         {
            var box = activeRegions[i];
            if (box.TryAdd(lineID, region))
            {
               addedBoxes.Add(box);
               activeRegions.RemoveAt(i);
               count--;
               i--;
            }
         }
         if (addedBoxes.Count == 0)
         {
            newRegions.Add(new StarBox(lineID, region));
         }
         else if (addedBoxes.Count == 1)
         {
            confirmedRegions.Add(addedBoxes[0]);
         }
         else
         {
            var combo = StarBox.Combine(addedBoxes);
            //inser combo at top
            activeRegions.Insert(0, combo);
         }
      }

      /// <summary>
      /// TIdy up at the end
      /// </summary>
      public void Complete()
      {
         foreach(StarBox old in activeRegions)
         {
            if (old.IsValid)
            {
               stars.Add(old.CreateStar());
            }
         }
         foreach (StarBox old in newRegions)
         {
            if (old.IsValid)
            {
               stars.Add(old.CreateStar());
            }
         }
         newRegions.Clear();
         activeRegions.Clear();
         confirmedRegions.Clear();
      }

      /// <summary>
      /// Gets the stars
      /// </summary>
      public IArray<IImageStar> Stars
      {
         get
         {
            return stars;
         }
      }
   }
}
