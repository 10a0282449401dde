/*
 * Shares one System.Random seeded once from the clock; the end in Range is exclusive, so Range(0,
 * 3) returns 0, 1 or 2.
 */
using System;

public sealed class iRandom
{
    static readonly Random mRandom = new Random( (int)DateTime.Now.Ticks );

    public static Random Random( )
    {
        return mRandom;
    }

    public static int Range( int start, int end )
    {
        return Random().Next( start, end );
    }
}
