/*
 * An empty class that carries no data and serializes as an empty JSON object.
 */
namespace VELREVEL.WealthAdvisor.Shared.Fmp;

public class FmpIndex
{
}
