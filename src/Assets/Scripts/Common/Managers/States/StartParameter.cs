/*
 * Empty base class that the states' start parameter types derive from.
 */
namespace Common.Managers.States
{
    public class StartParameter
    {
    }
}
