/*
 * Splits a chip amount into denominations scaled by the big blind and lays the chips out over a
 * fixed number of stacks of limited height. GetStacks counts chips greedily from the largest
 * denomination down, HandleLeftOver may add one smallest chip for the remainder, and StackAllChips
 * fills the stacks in order, largest denomination first. When the chips would not fit,
 * RoundOfToNearestMaximum trades runs of small chips for larger ones and hands the reduced counts
 * back to StackAllChips. The count array is shared and changed in place along this path.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


namespace Stacking
{
    public class Chip
    {
        public double Denominator;
        public long Count;

        public Chip(double denominator, long count)
        {
            Denominator = denominator;
            Count = count;
        }
    }
    
    /// <summary>
    /// All stacks are created up front, so unused ones stay empty; TotalAmount keeps the requested
    /// amount, which can differ from the chips' value after leftover handling or rounding.
    /// </summary>
    public class ChipGroup
    {
        public ChipStack[] ChipStackList;
        public double TotalAmount;
        public int MaxStack;
        
        public ChipGroup(int maxStack, double totalAmount)
        {
            ChipStackList = new ChipStack[maxStack];
           
            for (int i = 0; i < maxStack; i++)
            {
                ChipStackList[i] = new ChipStack(i);
            }

            TotalAmount = totalAmount;
            MaxStack = maxStack;
        }
    }
    
    
    /// <summary>
    /// Chips are listed in the order added, which runs from the largest denomination down.
    /// </summary>
    public class ChipStack
    {
        public int Index;
        public List<Chip> ChipsList;
        
        public ChipStack(int index)
        {
            Index = index;
            ChipsList = new List<Chip>();
        }
    }
    
    abstract class ChipStackHelper
    {
        public static ChipGroup GetStacks(double chipsAmount, 
        double bigBlind, 
        int maxStack                 = -1,
        int maxStackHeight           = -1)
        {
            var denominatorList = new double[Constants.DENOMINATIONS_PER_BB.Length];
            var maxIterations                   = denominatorList.Length;
                
            // Fills the list in reverse so index 0 holds the largest denomination; with bigBlind
            // 10 it reads 10,000,000, 1,000,000, 250,000, 50,000, 20,000, 5,000, 1,000, 100, 50,
            // 10.
            for (var i = (maxIterations - 1); i >= 0; i--)
            {
                denominatorList[maxIterations - 1 - i] = Constants.DENOMINATIONS_PER_BB[i] * bigBlind;
            }

            if (maxStack == -1) maxStack = Constants.MAX_STACK_COUNT;
            if (maxStackHeight == -1) maxStackHeight = Constants.MAX_STACK_HEIGHT;

            var leftOverChipsToCalculate = chipsAmount;
            var denominatorCountList = new long[denominatorList.Length];

            for (var i = 0; i < denominatorList.Length; i++)
            {
                var currentDenominator = denominatorList[i];
                // Greedy split: 7526 at big blind 10 gives one 5,000, two 1,000, five 100 and two
                // 10, leaving 6.
                var requiredDenominationCount = System.Math.Floor(leftOverChipsToCalculate / currentDenominator);

                if (requiredDenominationCount <= 0) continue;
                 
                denominatorCountList[i]     = (int)requiredDenominationCount;
                leftOverChipsToCalculate    -= requiredDenominationCount * currentDenominator;
            }
             
            HandleLeftOver(leftOverChipsToCalculate, chipsAmount, denominatorList, denominatorCountList);

            return StackAllChips(denominatorList, denominatorCountList, chipsAmount, maxStack, maxStackHeight, bigBlind);
        }

        private static ChipGroup StackAllChips(double[] denominatorList,
            long[] denominatorCountList,
            double totalAmount, 
            int maxStack, 
            int maxStackHeight, 
            double bigBlind)
        {
            var resultingChipGroup = new ChipGroup(maxStack, totalAmount);
            
            long totalCount         = denominatorCountList.Sum();
            // Two stacks of 10 hold 20 chips; any more goes to RoundOfToNearestMaximum.
            var totalStackSpace     = maxStack * maxStackHeight; 

            if (totalCount > totalStackSpace)
            {
                return RoundOfToNearestMaximum(denominatorList, denominatorCountList, totalAmount, maxStack, maxStackHeight, bigBlind);
            }

            // Per-stack target: the even share, raised to at least a third of the height and
            // bumped by one for an uneven split unless already at the height. For 11 chips in 2
            // stacks of 10: 5, at least 3, plus 1 gives 6. maxStack must be positive for this
            // division.
            var maximumAllocation   = totalCount / maxStack;
            var minChipPerStack     = maxStackHeight / 3;
            
            if (maximumAllocation < minChipPerStack)
            {
                maximumAllocation   = minChipPerStack;
            }

            if (totalCount % maxStack > 0 && maximumAllocation < maxStackHeight)
            {
                maximumAllocation++;
            }
             
            var maxAllocationRemaining  = 0L;
            var currentStackIndex       = 0;
            
            for (var i = 0; i < denominatorCountList.Length; i++)
            {
                var currentCount = denominatorCountList[i];
                if (currentCount <= 0) continue;
                
                double currentDenomination      = denominatorList[i];
                var tempAllocation              = maxAllocationRemaining + currentCount;

                // A denomination that overflows the current stack puts what fits there, writes the
                // rest back into the array and i-- revisits it for the next stack; in the example
                // five 100s meet a stack holding 3, so 3 fit and 2 carry over.
                if (tempAllocation > maximumAllocation)
                {
                    var carryOver = tempAllocation - maximumAllocation;
                    // Is 0 when the stack is already exactly full; AddChipToStack skips it and
                    // only the stack index moves on.
                    var atMaxAllocation = maximumAllocation - maxAllocationRemaining;
                    
                    denominatorCountList[i] = carryOver;
                    i--;

                    maxAllocationRemaining = 0;

                    AddChipToStack(resultingChipGroup, currentStackIndex, currentDenomination, atMaxAllocation);
                    
                    currentStackIndex++;
                }
                else
                {
                    AddChipToStack(resultingChipGroup, currentStackIndex, currentDenomination, currentCount);

                    maxAllocationRemaining += currentCount;
                }
            }

            // The example ends with stack one holding one 5,000, two 1,000 and three 100, and
            // stack two holding two 100 and three 10.
            return resultingChipGroup;
        }

        /// <summary>
        /// Working up from the smallest denomination, a run is dropped for one more chip of the
        /// next larger denomination when its value is over half that larger run's value; an empty
        /// larger run makes the ratio infinite, so any nonzero small run merges, while two empty
        /// runs give NaN and stay. Stops once the count fits.
        /// </summary>
        private static ChipGroup RoundOfToNearestMaximum(double[] denominatorList, long[] denominatorCountList,
            double totalAmount, 
            int maxStack, 
            int maxStackHeight, 
            double bigBlind)
        {
            var totalStackSpace = maxStack * maxStackHeight;
            
            long totalCount = denominatorCountList.Sum();
             
            for (var i = denominatorCountList.Length - 1; i > 0; i--)
            {
                long upperCount = denominatorCountList[i];
                double upperDenominator = denominatorList[i];
                long lowerCount = denominatorCountList[i - 1];
                double lowerDenominator = denominatorList[i - 1];

                double upperTotal = upperCount * upperDenominator;
                double lowerTotal = lowerCount * lowerDenominator;

                if (upperTotal / lowerTotal > 0.5d)
                {
                    denominatorCountList[i] = 0;
                    denominatorCountList[i - 1] += 1;
                }

                if (denominatorCountList.Sum() <= totalStackSpace) break;
            }

            // When merging did not make room, counts are set to fill the space exactly, so the
            // StackAllChips call below takes its normal path and does not come back here.
            if (denominatorCountList.Sum() > totalStackSpace)
            {
                denominatorCountList[0] = totalStackSpace;

                for (int i = 1; i < denominatorCountList.Length; i++)
                {
                    denominatorCountList[i] = 0;
                }
            }

            return StackAllChips(denominatorList,
                denominatorCountList,
                totalAmount,
                maxStack,
                maxStackHeight,
                bigBlind);
        }
        
        private static void AddChipToStack(ChipGroup chipGroup, int chipStackIndex, double denominator, long count)
        {
            // Zero counts come from a full stack in StackAllChips and add no empty Chip entry.
            if (count <= 0) return;
            
            var chipStack   = chipGroup.ChipStackList[chipStackIndex];
            var chip        = new Chip(denominator, count);
            
            chipStack.ChipsList.Add(chip);
        }
        
        private static void HandleLeftOver(double leftOverChips,
            double chipsAmount,
            double[] denominatorList,
            long[] denominatorCountList)
        {
            var added = false;
            var smallestDenominator = denominatorList.Last();

            // A leftover above 49 percent of the smallest denomination rounds up by one chip:
            // leftover 6 against smallest 10 is 60 percent, so a third 10 is added.
            if ((leftOverChips / smallestDenominator) * 100f > Constants.SMALLEST_MULTIPLE)
            {
                denominatorCountList[^1]++;
                added = true;
            }

            // Leftover equal to the whole amount means nothing was counted, as for an amount below
            // the smallest denomination or of 0; one smallest chip is then added so the result is
            // not empty.
            if (added == false && System.Math.Abs(leftOverChips - chipsAmount) == 0)
            {
                denominatorCountList[^1]++;
            }
        }
    }

    public static class Constants
    {
        /// <summary>
        /// Listed smallest first in big-blind units; GetStacks multiplies by the big blind and
        /// reverses the order.
        /// </summary>
        public static double[] DENOMINATIONS_PER_BB = new[] 
        { 
            1.0,       // 1 BB
            5.0,       // 5 BB
            10.0,      // 10 BB
            100.0,     // 100 BB
            500.0,     // 500 BB
            2000.0,    // 2000
            5000.0,    // 5000
            25000.0,   // 25000
            100000.0,  // 100000
            1000000.0  // 1000000
        };

        public static float SMALLEST_MULTIPLE = 49f;
        public static int MAX_STACK_COUNT = 2;
        public static int MAX_STACK_HEIGHT = 10;
    }
    
    class Program
    {
        public static void Main(string[] args)
        {
            double amountChips = 7526;
            double bigBlind = 10;
            int maxStacks = 2;
            int maxStackHeight = 10;

            var result = ChipStackHelper.GetStacks(
                amountChips, 
                bigBlind, 
                maxStacks, 
                maxStackHeight
            );
            
            var stackNumber = 0;
            foreach (var chipStack in result.ChipStackList)
            {
                System.Console.WriteLine("");
                stackNumber++;
                System.Console.WriteLine($"For Stack: {stackNumber}");

                foreach (var chip in chipStack.ChipsList)
                {
                    System.Console.WriteLine($"Denominator: {chip.Denominator}, Count: {chip.Count}");
                }
            }
        }
    }
}
