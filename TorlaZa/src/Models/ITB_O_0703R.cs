/*
 * Response with no members beyond those inherited from ITB_O_0000R.
 */
namespace TorlaZa.Models
{
    public class ITB_O_0703R : ITB_O_0000R
    {
    }
}
