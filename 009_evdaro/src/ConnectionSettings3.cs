/*
 * Holds connection settings (host, user name, database, password and pooling and encryption flags)
 * and converts them to and from comma-separated text. Parse takes the first comma-separated field
 * as the host and reads each later field as a key=value pair, setting properties through their
 * setters. The ConnectionString getter rebuilds the text from the fields and caches it. Every
 * setter clears that cache, so the next read reflects the change.
 */
using System;
using System.Text;

/// <summary>
/// Connection settings that serialize to and from a comma-separated string
/// </summary>
internal sealed class ConnectionSettings3
{
  // Member Variables

  private string host;
  private string database;
  private string userName;
  private string password;
  /// <summary>
  /// Cached result of ConnectionString; null means it must be rebuilt.
  /// </summary>
  private string connectionString;
  private bool pooling;
  private bool encrypt;

  // Construction

  internal ConnectionSettings3() { } 

  /// <summary>
  /// Create minimal settings.
  /// Host is only required field.
  /// </summary>
  public ConnectionSettings3(String A_host)
  {
    // Only the host is checked here; fields left null are omitted from ConnectionString.
    if (A_host == null)
      throw new ArgumentNullException(StringDecoder.mdm(StringTable.mds(88807), 63034));

    host = A_host;
  }

  /// <summary>
  /// Create simple settings with host and user name 
  /// </summary>
  public ConnectionSettings3(String A_host, String A_userName)
  {
    if (A_host == null)
      throw new ArgumentNullException(StringDecoder.mdm(StringTable.mds(91630), 60300));

    host = A_host;
    userName = A_userName;
  }

  // Properties

  public string Host
  {
    get { return host; }
    set 
    {
      host = value;
      connectionString = null;
    }
  }

  public string Database
  {
    get { return database; }
    set 
    {
      database = value;
      connectionString = null;
    }
  }

  public string UserName
  {
    get { return userName; }
    set 
    {
      userName = value;
      connectionString = null;
    }
  }

  public string Password 
  {
    get { return password; }
    set 
    {
      password = value;
      connectionString = null;
    }
  }

  public bool Pooling
  {
    set 
    {
      pooling = value;
      connectionString = null;
    }
  }

  public bool Encrypt
  {
    set 
    {
      encrypt = value;
      connectionString = null;
    }
  }

  /// <summary>
  /// Serializes settings to string
  /// </summary>
  public string ConnectionString
  {
    get
    {
      if (connectionString != null)
        return connectionString;

      StringBuilder sb = new StringBuilder();

      // The host is always written first, with no separator before it.
      sb.Append(host);

      // The user name is skipped when null or empty. Database and password are skipped only when
      // null; an empty one is still written, with a fixed substitute text in place of the empty
      // value.
      if (!string.IsNullOrEmpty(userName)) 
      {
        sb.Append(StringDecoder.mdm(StringTable.mds(45435), 57900));
        sb.Append(StringDecoder.mdm(StringTable.mds(46946), 58026));
        sb.Append(userName);
      }

      if (database != null) 
      {
        sb.Append(StringDecoder.mdm(StringTable.mds(45435), 57900));
        sb.Append(StringDecoder.mdm(StringTable.mds(45341), 59428));
        sb.Append(database.Length > 0 ? database : StringDecoder.mdm(StringTable.mds(45246), 60005));
      }

      if (password != null) 
      {
        sb.Append(StringDecoder.mdm(StringTable.mds(45435), 57900));
        sb.Append(StringDecoder.mdm(StringTable.mds(45124), 62827));
        sb.Append(password.Length > 0 ? password : StringDecoder.mdm(StringTable.mds(45056), 62750));
      }

      // Flags are written only when true; false adds nothing to the string.
      if (pooling) {
        sb.Append(StringDecoder.mdm(StringTable.mds(47294), 63221));
      }

      if (encrypt) {
        sb.Append(StringDecoder.mdm(StringTable.mds(47133), 62470));
      }

      // Storing the result here makes later reads return it until a setter clears it.
      return connectionString = sb.ToString();
    }
  }

  // Methods

  public override string ToString()
  {
    // Returns the same cached text as ConnectionString.
    return this.ConnectionString;
  }

  public static ConnectionSettings3 Parse(string A_data)
  {
    if (A_data == null)
      throw new ArgumentNullException(StringDecoder.mdm(StringTable.mds(89550), 57636));

    if (A_data.Length == 0)
      throw new ArgumentException(StringDecoder.mdm(StringTable.mds(89575), 63270));

    // The parameterless constructor skips the host null check; the host comes from the first part
    // below.
    ConnectionSettings3 result = new ConnectionSettings3();

    // Values are not escaped, so each part after the first must be exactly one key=value pair; "h,
    // a=b" gives host "h" and the pair "a" and "b".
    string[] parts = A_data.Split(',');

    for (int i=0; i<parts.Length;i++)
    {
      string part = parts[i].Trim();

      if (i == 0)
      {
        result.Host = part;
        continue;
      }
      else 
      {
        string[] subParts = part.Split('=');

        // "a=b=c", a bare "a" or an empty trailing part such as the one in "h," all fail here.
        if (subParts.Length != 2)
          throw new ArgumentException(StringDecoder.mdm(StringTable.mds(89433), 61835));

        // Only the whole part is trimmed, not each side of '=', so in "a = b" the key is "a " and
        // matches no known key. Unknown keys are ignored without error.
        string key = subParts[0].ToLowerInvariant();

        if (key == StringDecoder.mdm(StringTable.mds(89362), 61601))
        {
          result.UserName = subParts[1];
        }
        else if (key == StringDecoder.mdm(StringTable.mds(89400), 59973) || key == StringDecoder.mdm(StringTable.mds(89234), 61662))
        {
          result.Database = subParts[1];
        }
        else if (key == StringDecoder.mdm(StringTable.mds(89275), 58417))
        {
          result.Password = subParts[1];
        }
        else if (key == StringDecoder.mdm(StringTable.mds(89102), 61324))
        {
          var pooling = subParts[1];
          // Pooling becomes true only when the value equals one fixed text, ignoring case; any
          // other value sets it to false.
          result.Pooling = StringDecoder.mdm(StringTable.mds(89769), 60621).Equals(pooling, StringComparison.OrdinalIgnoreCase);
        }
        else if (key == StringDecoder.mdm(StringTable.mds(89796), 61046))
        {
          var encrypt = subParts[1];
          result.Encrypt = StringDecoder.mdm(StringTable.mds(89686), 59782).Equals(encrypt, StringComparison.OrdinalIgnoreCase);
        }
      }
    }

    return result;
  }
}
