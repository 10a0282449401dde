using System;

public sealed class iRandom
{
    public static Random Random( )
    {
        return new Random( (int)DateTime.Now.Ticks );
    }

    public static int Range( int start, int end )
    {
        return Random().Next( start, end );
    }
}
