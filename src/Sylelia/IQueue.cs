/*
 * Generic queue contract over T with insertion, retrieval, head access, an emptiness check and
 * clearing.
 */
namespace Sylelia {
    public interface IQueue<T> {
        void Put(T _element);
        T Get();
        T Head();
        bool IsEmpty();
        void Clear();
    }
}
