/*
 * Declares an empty internal marker attribute, applied to the nullable attributes below.
 */
namespace Microsoft.CodeAnalysis;

internal sealed class EmbeddedAttribute : global::System.Attribute
{
}
