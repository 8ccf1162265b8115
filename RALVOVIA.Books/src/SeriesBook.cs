/*
 * Abstract book that also exposes the first book of its series and the previous and next books,
 * each with a flag saying whether it exists.
 */
namespace RALVOVIA.Books
{
    public abstract class SeriesBook : Book
    {
        public abstract Book FirstBook { get; }
        public abstract bool PreviousBookExists { get; }
        public abstract Book PreviousBook { get; }
        public abstract bool NextBookExists { get; }
        public abstract Book NextBook { get; }

        protected SeriesBook()
        {
        }
    }
}
