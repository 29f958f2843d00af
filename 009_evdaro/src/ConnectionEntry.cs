using System;

/// <summary>
/// A name associated with connection settings 
/// </summary>
internal sealed class ConnectionEntry
{
  // Member Variables
  
  private string name;
  private ConnectionSettings3 settings;
  private string serialized;
  
  // Construction
  
  internal ConnectionEntry() {}
  
  // Properties

  public string Name
  {
    set { name = value; serialized = null;}
  }

  public ConnectionSettings3 Settings
  {
    get { return settings; }
    set { settings = value; serialized = null;}
  }
  
  // Methods
  
  /// <summary>
  /// Create an instance of this class by deserializing data
  /// </summary>
  public static ConnectionEntry Parse(string A_data)
  {
    if (A_data == null)
      throw new ArgumentNullException(StringDecoder.mdm(StringTable.mds(91467), 63147));

    if (A_data.Length == 0)
      throw new ArgumentException(StringDecoder.mdm(StringTable.mds(91419), 60207));

    ConnectionEntry result = new ConnectionEntry();

    // The name ends at the first comma, so a name cannot hold a comma; all text after it goes to
    // the settings.
    int index = A_data.IndexOf(',');

    // Text with no comma has no settings part and is rejected.
    if (index == -1)
      throw new ArgumentException(StringDecoder.mdm(StringTable.mds(90412), 62642));

    result.Name = A_data.Substring(0, index).Trim();
    // Settings parsing applies its own rules, so an empty host or a malformed key entry after the
    // name throws there.
    result.Settings = ConnectionSettings3.Parse(A_data.Substring(index+1));

    return result;
  }
}
