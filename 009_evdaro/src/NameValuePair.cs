/// <summary>
/// A mutable pair of strings; this.value tells the field apart from the setter's implicit value.
/// </summary>
class NameValuePair
{
    string name;
    string value;

    public string Name
    {
        get { return name; }
        set { name = value; }
    }

    public string Value
    {
        get { return this.value; }
        set { this.value = value; }
    }
}
