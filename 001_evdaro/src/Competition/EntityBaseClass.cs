/*
 * Declares an empty base class whose only member is a public parameterless constructor.
 */
namespace evdaro.Competition;

public class EntityBaseClass
{
    public EntityBaseClass() { }
}
