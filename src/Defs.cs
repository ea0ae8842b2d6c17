// Namespace imported by PowerUpManager; it declares no types.
namespace Defs
{
}
