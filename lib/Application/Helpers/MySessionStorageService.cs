/*
 * Implements IMySessionStorageService with no members of its own.
 */
using Application.Interfaces.Helpers;

namespace Application.Helpers;

public class MySessionStorageService : IMySessionStorageService
{
}
