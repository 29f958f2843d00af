/*
 * Holds a value together with a type string, marked serializable, with no logic of its own.
 */
namespace evdaro.Communication;

[Serializable]
public class JsonSerializationContainer
{
    public object Value { get; set; }

    public string Type { get; set; }
}
