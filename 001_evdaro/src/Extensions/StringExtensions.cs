/*
 * String helpers for trimming, padding, clipped substrings, formatting with fallbacks, filename
 * and HTML-target sanitizing, transliteration, and e-mail checks and masking. They also cover
 * marker-wrapped encryption. Most methods are independent and keep no state. GenerateRandomString
 * draws from the Random shared in RandomExtensions. Format and ToLocalizedString return the input
 * wrapped in "---" when lookup or formatting fails, while TryFormat returns the input unchanged.
 * Encrypt, Decrypt and IsEncrypted all rely on the same marker at both ends of the Base64 text.
 */
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using System.Text;
using System.Text.RegularExpressions;

namespace evdaro.Extensions;

public static class StringExtensions
{
    /// <summary>
    /// Keeps the first and last maxLength / 2 characters around "***". With the default of 10,
    /// "abcdefghijkl" gives "abcde***hijkl", three characters longer than maxLength. Null gives "".
    /// </summary>
    public static string TrimMiddle( this string str, int maxLength = 10 )
    {
        if (null == str)
        {
            return "";
        }

        if (str.Length > maxLength)
        {
            return str[..(maxLength / 2)] + "***" + str[(str.Length - (maxLength / 2))..];
        }

        return str;
    }

    /// <summary>
    /// Returns "" instead of throwing when the range does not fit. A negative start is clipped to 0
    /// and shortens length by the same amount, as long as the range still reaches index 0:
    /// ("abcdef", -2, 4) becomes (0, 2) and gives "ab".
    /// </summary>
    public static string TrySubstring( this string str, int startIndex, int length )
    {
        if (str.IsNullOrEmpty() )
        {
            return "";
        }

        if ((startIndex < 0) && ((startIndex < 0) && ((startIndex + length) >= 0)))
        {
            length += startIndex;
            startIndex = 0;
        }

        // The range must end within the string, so ("abc", 1, 5) fails this test and yields "".
        if ((startIndex >= 0) && (length <= (str.Length - startIndex)))
        {
            return str.Substring( startIndex, length );
        }

        return "";
    }

    public static bool IsNullOrEmpty( [NotNullWhen( false )] this string? str )
    {
        return string.IsNullOrEmpty( str );
    }

    public static bool IsNotNullOrEmpty( [NotNullWhen( true )] this string? str )
    {
        return !string.IsNullOrEmpty( str );
    }

    /// <summary>
    /// Brings the text to count characters for Left, Right and Center. When the text is too long,
    /// Left and Center keep its start and Right keeps its end. When it is too short, Left pads on
    /// the right, Right pads on the left, and Center alternates starting on the right. Null counts
    /// as "", and the result is never null.
    /// </summary>
    public static string? TrimPad( this string str, int count, TextAlignment alignment, char paddingCharacter = ' ' )
    {
        if (null == str)
        {
            str = "";
        }

        if (str.Length > count)
        {
            switch (alignment)
            {
                case TextAlignment.Left:
                    str = str.Substring( 0, count );

                    break;

                case TextAlignment.Right:
                    str = str.Substring( str.Length - count, count );

                    break;

                case TextAlignment.Center:
                    str = str.Substring( 0, count );

                    break;
            }
        }
        else if (str.Length < count)
        {
            var k = 0;

            while (str.Length < count)
            {
                switch (alignment)
                {
                    case TextAlignment.Left:
                        str += paddingCharacter;

                        break;

                    case TextAlignment.Right:
                        str = paddingCharacter + str;

                        break;

                    case TextAlignment.Center:
                        // k counts padding steps: even steps append and odd steps prepend, so
                        // ("ab", 5, Center) gives " ab  ", with the extra character on the right.
                        if ((k++) % 2 == 0)
                        {
                            str += paddingCharacter;
                        }
                        else
                        {
                            str = paddingCharacter + str;
                        }

                        break;
                }
            }
        }

        return str;
    }

    /// <summary>
    /// Null or empty input yields "-". Otherwise the text is trimmed and each character the
    /// platform forbids in file names becomes replaceChar, so "a/b " becomes "a_b".
    /// </summary>
    public static string ToSafeFilename( this string str, char replaceChar = '_' )
    {
        if (string.IsNullOrEmpty( str ))
        {
            return "-".ToSafeFilename();
        }

        str = str.Trim();

        foreach (var invalidChar in Path.GetInvalidFileNameChars())
        {
            str = str.Replace( invalidChar, replaceChar );
        }

        return str;
    }

    /// <summary>
    /// On a format error, such as too few arguments for the placeholders, returns the pattern
    /// wrapped in "---" instead of throwing.
    /// </summary>
    public static string? Format( this string str, params object[] arr )
    {
        try
        {
            return string.Format( str, arr );
        }
        catch (Exception)
        {
            return @"---" + str + @"---";
        }
    }

    /// <summary>
    /// Like Format, except that a failed format returns the pattern unchanged.
    /// </summary>
    public static string TryFormat( this string str, params object[] arr )
    {
        try
        {
            return string.Format( str, arr );
        }
        catch (Exception)
        {
            return str;
        }
    }

    /// <summary>
    /// A number format with at least the given integer digits (one at least) and exactly the given
    /// decimals: ( 0, 2, "." ) gives "0.00". A "." in the format takes the current culture's
    /// decimal separator.
    /// </summary>
    public static string GetFormatString( int digits, int decimals, string decimalSeparator = "." )
    {
        var format = new string( '0', Math.Max( 1, digits ) );
        return decimals > 0 ? format + decimalSeparator + new string( '0', decimals ) : format;
    }

    /// <summary>
    /// Compares prefixes of growing length until they differ. A shared prefix of a single character
    /// is dropped, so ("abc", "abd") gives "ab" but ("ax", "ay") gives "".
    /// </summary>
    public static string FindIdenticalBeginning( this string strA, string strB )
    {
        var result = "";
        var length = 0;

        for (var i = 1; i <= Math.Min( strA.Length, strB.Length ); i++)
        {
            var start = strA.Substring( 0, i );
            var second = strB.Substring( 0, i );

            if (start != second)
            {
                break;
            }

            length = i;
        }

        if (length > 1)
        {
            result = strA[..length];
        }

        return result;
    }

    /// <summary>
    /// Narrows the match pairwise with each following string and stops once it is empty. A
    /// one-element list returns that element as it is.
    /// </summary>
    public static string FindIdenticalBeginning( this IList<string> arr )
    {
        var match = arr.First();

        for (var i = 1; i < arr.Count(); i++)
        {
            match = match.FindIdenticalBeginning( arr[i] );

            if (match.Equals( "" ))
            {
                break;
            }
        }

        return match;
    }

    /// <summary>
    /// Fisher–Yates shuffle: each position swaps with a random position at or after it. It creates
    /// its own Random instead of using the shared one.
    /// </summary>
    public static string Shuffle( this string str )
    {
        var array = str.ToArray();

        Random rng = new();

        for (var n = 0; n < array.Length; n++)
        {
            var k = rng.Next( n, array.Length );
            (array[n], array[k]) = (array[k], array[n]);
        }

        return new( array );
    }

    /// <summary>
    /// Hands the URL to the shell's "open" verb, which launches its default handler.
    /// </summary>
    public static void StartBrowser( this string url )
    {
        System.Diagnostics.Process.Start( new System.Diagnostics.ProcessStartInfo( url )
        {
            UseShellExecute = true,
            Verb = "open"
        } );
    }

    public static void OpenExplorerWithFileSelected( this string filename )
    {
        new FileInfo( filename ).OpenExplorerWithFileSelected();
    }

    public static void OpenExplorerWithFolder( this string directory )
    {
        new DirectoryInfo( directory ).OpenExplorerWithFolder();
    }

    /// <summary>
    /// Replaces ß with "ss", encodes to the ISO-8859-8 code page, then decodes those bytes as
    /// UTF-8. Characters the code page lacks go through the encoder's fallback.
    /// </summary>
    public static string? ToLatin( this string name )
    {
        if (null == name)
        {
            return name;
        }

        // Code-page encodings are not built into .NET Core and later, so the provider must be
        // registered before GetEncoding can find ISO-8859-8.
        Encoding.RegisterProvider( CodePagesEncodingProvider.Instance );

        name = name.Replace( "ß", "ss" );

        var a = Encoding.GetEncoding( "ISO-8859-8" ).GetBytes( name );
        return Encoding.UTF8.GetString( a );
    }

    /// <summary>
    /// Maps the listed accented E, A and Z variants to the plain letter of the same case. All other
    /// characters stay as they are.
    /// </summary>
    public static string? ToGermanLatin( this string? name )
    {
        if (null == name)
        {
            return name;
        }

        // These calls bind to the private Replace below, because string has no instance Replace
        // that takes a string and a char.
        name = name.Replace( "ÈÉÊË", 'E' );
        name = name.Replace( "ēĕėęě", 'e' );
        name = name.Replace( "ÀÁÂÃÅĀĂĄ", 'A' );
        name = name.Replace( "àáâãå", 'a' );
        name = name.Replace( "ŹŻŽ", 'Z' );
        name = name.Replace( "źżž", 'z' );

        return name;
    }

    /// <summary>
    /// Replaces every occurrence of each character of b with c, one character at a time.
    /// </summary>
    private static string Replace( this string a, string b, char c )
    {
        for (var i = 0; i < b.Length; i++)
        {
            a = a.Replace( b[i], c );
        }

        return a;
    }

    #region Fields

    private static readonly byte[] key =
    {
        0,
        0,
        0,
        0,
        0,
        0,
        0,
        0
    };

    private static readonly byte[] iv =
    {
        0,
        0,
        0,
        0,
        0,
        0,
        0,
        0
    };

    /// <summary>
    /// Character set used by GenerateRandomString.
    /// </summary>
    public const string _alphabet = @"abcdefghijklmnopqrstuvwyxzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
    private static readonly string encrypted = @"==enc==";

    #endregion

    #region Functions

    /// <summary>
    /// True only when the marker is both prefix and suffix, which is the form Encrypt produces.
    /// </summary>
    public static bool IsEncrypted( this string text )
    {
        return text.StartsWith( encrypted ) && text.EndsWith( encrypted );
    }

    public static string Encrypt( this string text )
    {
        var des = System.Security.Cryptography.DES.Create();
        var ct = des.CreateEncryptor( key, iv );
        var input = Encoding.Unicode.GetBytes( text );
        var output = ct.TransformFinalBlock( input, 0, input.Length );
        return encrypted + Convert.ToBase64String( output ) + encrypted;
    }

    public static string Decrypt( this string text )
    {
        // Text without the marker at both ends is returned unchanged, so plain and wrapped values
        // can go through the same call.
        if (!text.StartsWith( encrypted ) || !text.EndsWith( encrypted ))
        {
            return text;
        }

        var des = System.Security.Cryptography.DES.Create();
        var ct = des.CreateDecryptor( key, iv );
        // Strips one marker from each end before Base64 decoding.
        var input = Convert.FromBase64String( text.Substring( encrypted.Length, text.Length - (2 * encrypted.Length) ) );
        var output = ct.TransformFinalBlock( input, 0, input.Length );
        return new( Encoding.Unicode.GetString( output ) );
    }

    /// <summary>
    /// Skips null and empty values before joining, so (", ", "a", null, "", "b") gives "a, b" with
    /// no doubled separators.
    /// </summary>
    public static string Join( string separator, params string?[] values )
    {
        // ReSharper disable once RedundantEnumerableCastCall
        return string.Join( separator, values.Where( a => a.IsNotNullOrEmpty() ).Cast<string>().ToArray() );
    }

    /// <summary>
    /// A missing resource name, or any exception from the lookup such as one from a null name,
    /// gives the name wrapped in "---". Text that is found then goes through Format, whose own
    /// failures use the same wrapping.
    /// </summary>
    public static string? ToLocalizedString( this string? value, ResourceManager resourceManager, params object[] format )
    {
        try
        {
            var a = resourceManager.GetString( value );
            if (null == a)
            {
                return @"---" + value + @"---";
            }

            if (null != format)
            {
                a = a.Format( format );
            }

            return a;
        }
        catch (Exception)
        {
            return @"---" + value + @"---";
        }
    }

    /// <summary>
    /// Starts with five '#', then adds beforeComma zeros and, when decimals is positive, the
    /// separator and that many zeros: (2, 1, ",") gives "#####00,0".
    /// </summary>
    internal static string MaskFormat( int beforeComma, int decimals, string decimalSeparator )
    {
        var a = "#####";
        for (var i = 0; i < beforeComma; i++)
        {
            a += "0";
        }

        if (decimals > 0)
        {
            a += decimalSeparator;
            for (var j = 0; j < decimals; j++)
            {
                a += "0";
            }
        }

        return a;
    }

    /// <summary>
    /// Overwrites characters from startIndex with replaceString and keeps the rest, so ("abcdef",
    /// 2, "XY") gives "abXYef" at the same length.
    /// </summary>
    public static string Replace( this string originalString, int startIndex, string replaceString )
    {
        var text = @"";
        if (startIndex > 0)
        {
            text += originalString.Substring( 0, startIndex );
        }

        text += replaceString;
        text += originalString.Substring( startIndex + replaceString.Length );
        return text;
    }

    #endregion

    /// <summary>
    ///     масковане на email
    /// </summary>
    public static string MaskEmail( this string email )
    {
        if (String.IsNullOrEmpty( email ) || !email.Contains( @"@" ))
        {
            return email;
        }

        var emails = email.Split( '@' );
        var ext = Path.GetExtension( email );
        return string.Format( @"{0}****{1}@{2}****{3}{4}", emails[0][0], emails[0].Substring( emails[0].Length - 1 ), emails[1][0], emails[1].Substring( emails[1].Length - ext.Length - 1, 1 ), ext );
    }

    /// <summary>
    /// Works like ToSafeFilename with '_', then applies the ISO-8859-8 round trip used by ToLatin.
    /// On .NET Core, GetEncoding here needs the code-page provider registered, which ToLatin does.
    /// </summary>
    public static string GetSafeFilename( this string filename )
    {
        filename = filename.Trim();

        foreach (var invalidChar in Path.GetInvalidFileNameChars())
        {
            filename = filename.Replace( invalidChar, '_' );
        }

        var bytes = Encoding.GetEncoding( "ISO-8859-8" ).GetBytes( filename );
        filename = Encoding.UTF8.GetString( bytes );

        return filename;
    }

    /// <summary>
    /// Keeps only the letters, framed by "X" on both ends, so "my-page 2" gives "XmypageX" and an
    /// empty name gives "XX".
    /// </summary>
    public static string GetHtmlTargetSafe( this string name )
    {
        var result = "X";
        foreach (var c in name)
        {
            if (char.IsLetter( c ))
            {
                result += c;
            }
        }

        result += "X";

        return result;
    }

    public static bool IsEmail( this string email )
    {
        var emailPattern = @"\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*";
        return Regex.IsMatch( email, emailPattern ) && Regex.Replace( email, emailPattern, string.Empty ).Length == 0;
    }

    /// <summary>
    /// Picks each character from _alphabet using the Random shared in RandomExtensions; size 0
    /// gives "".
    /// </summary>
    public static string GenerateRandomString( int size )
    {
        var chars = new char[size];

        for (var i = 0; i < size; i++)
        {
            chars[i] = _alphabet[RandomExtensions.rnd.Next( _alphabet.Length )];
        }

        return new( chars );
    }

    /// <summary>
    /// TryFormat, with "" for a null format.
    /// </summary>
    public static string SafeFormat( string? format, params object?[] args ) => TryFormat( format!, args! ) ?? "";
}
