/*
 * Declares a two-way conversion between U and V, with one abstract Convert for each direction.
 */
namespace Converters
{
    abstract class Converter<U, V>
    {
        public abstract U Convert(V source);

        public abstract V Convert(U source);
    }
}
