/*
 * Declares an empty internal model class with no members or behavior.
 */
namespace SureLockWin8.Model
{
    class ExitSureLockModel
    {
    }
}
