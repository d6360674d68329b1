/*
 * Response adding no members to ITB_O_0000R.
 */
namespace TorlaZa.Models
{
    public class ITB_O_0806R : ITB_O_0000R
    {
    }
}
