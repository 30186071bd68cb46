using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace EduUtils.GameUtil
{
    /// <summary>
    /// The numbers of one round of a Randomizer: each is drawn once.
    /// </summary>
    public class RandomRule
    {
        internal readonly List<int> left = new List<int>();

        public bool hasNumbersLeft()
        {
            return left.Count > 0;
        }
    }

    /// <summary>
    /// Draws the numbers min..max (or the indexes of an array) in random order, each once a round.
    /// With restart, a used-up round starts again at the next draw; without, it stays used up (-1).
    /// </summary>
    public class Randomizer
    {
        public RandomRule randomRule = new RandomRule();

        private readonly int min;
        private readonly int max;
        private readonly bool restart;
        private int lastNumber = -1;

        public Randomizer(Array array) : this(array, true)
        {
        }

        public Randomizer(Array array, bool restart) : this(0, array.Length - 1, restart)
        {
        }

        public Randomizer(int min, int max, bool restart)
        {
            this.min = min;
            this.max = max;
            this.restart = restart;
            Fill();
        }

        private void Fill()
        {
            for (int i = min; i <= max; i++)
            {
                randomRule.left.Add(i);
            }
        }

        public int getRandom()
        {
            return getRandom(true);
        }

        /// <param name="allowRepeat">false: a new round's first draw is not the last number drawn, unless it is the only one.</param>
        public int getRandom(bool allowRepeat)
        {
            bool newRound = !randomRule.hasNumbersLeft();
            if (newRound)
            {
                if (!restart)
                {
                    return -1;
                }
                Fill();
            }

            List<int> choices = randomRule.left;
            if (newRound && !allowRepeat && choices.Count > 1)
            {
                choices = choices.FindAll(n => n != lastNumber);
            }

            lastNumber = choices[Random.Range(0, choices.Count)];
            randomRule.left.Remove(lastNumber);
            return lastNumber;
        }
    }

    /// <summary>
    /// The player's lives: one active child each.
    /// </summary>
    public class LifeHUD : MonoBehaviour
    {
        public int decreaseLifes()
        {
            int lives = 0;
            Transform last = null;
            foreach (Transform life in transform)
            {
                if (life.gameObject.activeSelf)
                {
                    lives++;
                    last = life;
                }
            }

            if (last != null)
            {
                last.gameObject.SetActive(false);
                lives--;
            }
            return lives;
        }
    }

    /// <summary>
    /// Times a move at the speed of distance per time.
    /// </summary>
    public class TimeCalculator
    {
        private readonly float distance;
        private readonly float time;

        public TimeCalculator(float distance, float time)
        {
            this.distance = distance;
            this.time = time;
        }

        public float calcTime(Vector3 from, Vector3 to)
        {
            return Vector3.Distance(from, to) * time / distance;
        }
    }
}
