/*
 * Immutable reply with a type, success flag, text and an optional untyped payload that defaults to
 * null.
 */
namespace Teclas.Protocol;

public sealed record ServerMessage(string Type, bool Ok, string Message, object? Data = null);
