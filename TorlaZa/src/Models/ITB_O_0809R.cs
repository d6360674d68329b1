/*
 * Response reusing ITB_O_0308R unchanged, adding no members.
 */
namespace TorlaZa.Models
{
    public class ITB_O_0809R : ITB_O_0308R
    {
    }
}
