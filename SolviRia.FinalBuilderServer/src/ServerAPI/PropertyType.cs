/*
 * Value types a property can hold, stored as int starting at ptString 0.
 */
namespace SolviRia.FinalBuilderServer.ServerAPI
{
    public enum PropertyType : int
    {
        ptString = 0,
        ptInteger = 1,
        ptBoolean = 2,
        ptFloat = 3,
        ptDateTime = 4
    }
}
