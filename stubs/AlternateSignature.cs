// Stands in for Script#'s AlternateSignatureAttribute: another signature of the same method.
namespace System.Runtime.CompilerServices;

public sealed class AlternateSignatureAttribute : Attribute
{
}
