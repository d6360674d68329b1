/*
 * Response that reuses ITB_O_0307R unchanged, adding no members.
 */
namespace TorlaZa.Models
{
    public class ITB_O_0808R : ITB_O_0307R
    {
    }
}
