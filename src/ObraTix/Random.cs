/*
 * Shares one System.Random, created on first use. Its seed is the sum of the current time, a value
 * from a fresh generator and loadTime, and the long-to-int casts keep the low 32 bits. Range
 * excludes max.
 */
using System;

namespace ObraTix
{
    internal class Random
    {
        static System.Random rand = null;
        public Random()
        {
        }
        static long loadTime = DateTime.Now.ToFileTimeUtc();
        internal static int Range(int min, int max)
        {
            if (rand == null) rand = new System.Random((int)DateTime.Now.ToFileTimeUtc() + new System.Random().Next() + (int)loadTime);
            return rand.Next(min, max);
        }
        internal static int Next()
        {
            if (rand == null) rand = new System.Random((int)DateTime.Now.ToFileTimeUtc() + new System.Random().Next() + (int)loadTime);
            return rand.Next();
        }
    }
}
