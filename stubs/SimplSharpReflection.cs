// Stand-in for the Crestron SDK's SimplSharpReflection namespace: the library only names it in a
// using line, and an empty declaration is all that needs.
namespace SimplSharpReflection
{
}
