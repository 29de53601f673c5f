/*
 * Internal slot contract; ChangeActive takes activeSlot by ref, so an implementation can replace
 * the caller's reference.
 */
namespace GameItems
{
    internal interface Slot
    {
        void InitializeSlot(int id, int count);

        void InitializeSlot(string name, int count);

        void Despawn();

        void ChangeActive(ref BaseSlot activeSlot);

        void SetEmpty(bool state);

        void SetActive();
    }
}
