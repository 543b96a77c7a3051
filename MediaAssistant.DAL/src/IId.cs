/*
 * Exposes an entity's read-only integer Id through one shared interface.
 */
namespace MediaAssistant.DAL
{
    public interface IId
    {
        int Id { get; }
    }
}
