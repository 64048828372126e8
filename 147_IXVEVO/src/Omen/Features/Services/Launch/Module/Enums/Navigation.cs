/*
 * Three navigation choices: move right, move left, or go by index.
 */
namespace IXVEVO.Omen.Features.Services.Launch.Module.Enums;

public enum Navigation
{
    Right,
    Left,
    Index
}
