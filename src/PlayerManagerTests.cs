/*
 * Empty class with no members; it only imports the Altalix namespace.
 */
using Altalix;

public class PlayerManagerTests
{
}
