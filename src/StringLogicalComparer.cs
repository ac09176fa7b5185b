/*
 * Orders strings naturally: digit runs compare by numeric value, letters compare
 * case-insensitively, and other characters compare by char code. Compare keeps one cursor per
 * string. When both cursors are on digits, it hands off to CompareNum, which uses ScanNumEnd to
 * find where each run ends and where its first non-zero digit is.
 */
using System;

//! @details This class compares two strings in a natural alphabetical definition. 001, 002 strings will be returned
//! as 1, 2 for example.
public class StringLogicalComparer
{
	public StringLogicalComparer()
	{
	}

	public static int Compare( string s1, string s2 )
	{
		//get rid of special cases
		if( s1 == null && s2 == null ) return 0;
		if( s1 == null ) return -1;
		if( s2 == null ) return 1;
		if( s1.Equals( string.Empty ) && s2.Equals( string.Empty ) ) return 0;
		if( s1.Equals( string.Empty ) ) return -1;		
		if( s2.Equals( string.Empty ) ) return 1;
		
		//WE style, special case
		bool sp1 = Char.IsLetterOrDigit( s1, 0 );
		bool sp2 = Char.IsLetterOrDigit( s2, 0 );
		
		if( sp1 && !sp2 ) return 1;
		if( !sp1 && sp2 ) return -1;

		//Loop through substrings
		int i1 = 0, i2 = 0;
		int result = 0;
		
		while( true )
		{
			bool c1 = Char.IsDigit( s1, i1 );
			bool c2 = Char.IsDigit( s2, i2 );
			if( ( !c1 ) && ( !c2 ) )
			{
				bool letter1 = Char.IsLetter( s1, i1 );
				bool letter2 = Char.IsLetter( s2, i2 );

				//both not number
				if( ( letter1 && letter2 ) || ( !letter1 && !letter2 ) )
				{
					if( letter1 && letter2 )
						result = Char.ToLower( s1[i1] ).CompareTo( Char.ToLower( s2[i2] ) );
					else
						result = s1[i1].CompareTo( s2[i2] );

					if( result != 0 ) return result;
				}
				else if( !letter1 && letter2 )
				{
					return -1;			//number < string
				}
				else if( letter1 && !letter2 )
				{
					return 1;
				}

			}
			else if( c1 && c2 )
			{
				result = CompareNum( s1, ref i1, s2, ref i2 );
				if( result != 0 ) return result;
			}
			else if( c1 )
			{
				// A digit sorts before a non-digit at the same position, so "a1" comes before
				// "aa".
				return -1;
			}
			else if( c2 )
			{
				return 1;
			}
			i1++;
			i2++;
			if( ( i1 >= s1.Length ) && ( i2 >= s2.Length ) )
			{
				return 0;
			}
			else if( i1 >= s1.Length )
			{
				return -1;
			}
			else if( i2 >= s2.Length )
			{
				return 1;
			}
		}
	}

    private static int CompareNum(string s1, ref int i1, string s2, ref int i2)
	{
		int nzStart1 = i1, nzStart2 = i2;			// nz = non zero
		int end1 = i1, end2 = i2;

		ScanNumEnd( s1, i1, ref end1, ref nzStart1 );
		ScanNumEnd( s2, i2, ref end2, ref nzStart2 );
		// Each cursor is left on the last digit of its run, so the shared increment in Compare
		// steps just past it.
		int start1 = i1; i1 = end1 - 1;
		int start2 = i2; i2 = end2 - 1;

		int nzLength1 = end1 - nzStart1;
		int nzLength2 = end2 - nzStart2;

		// Leading zeros are ignored, so a longer significant part means a larger number: "12"
		// beats "9" before any digit is compared.
		if( nzLength1 < nzLength2 ) return -1;
		if( nzLength1 > nzLength2 ) return 1;

		for( int j1 = nzStart1, j2 = nzStart2; j1 <= i1; j1++, j2++ )
		{
			int result = s1[j1].CompareTo( s2[j2] );
			if( result != 0 ) return result;
		}

		// nzLength1 == nzLength2 here

		int length1 = end1 - start1;
		int length2 = end2 - start2;

		// When the values are equal, the run with more leading zeros sorts first, so "007" comes
		// before "7".
		if( length1 == length2 ) return 0;
		if( length1 > length2 ) return -1;
		return 1;
	}

	private static void ScanNumEnd
		( string s, int start, ref int end, ref int nzStart )
	{
		nzStart = start;
		end = start;
		bool countZeros = true;
		// For "0070", nzStart moves past both zeros and end stops after four digits.
		while ( Char.IsDigit( s, end ) )
		{
			if ( countZeros && s[end].Equals( '0' ) )
				nzStart++;
			else countZeros = false;
			end++;
			if ( end >= s.Length ) break;
		}
	}
}
