/*
 * Message type that carries no data and is built with no arguments.
 */
namespace MibeTec.MessageClasses
{
    public class Empty
    {

    public Empty () {}
    }
}
