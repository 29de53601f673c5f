/*
 * Placement contract; isFromSave defaults to false, so a plain Place() call passes false.
 */
namespace GameItems
{
    interface PlaceAble
    {
        void Place(bool isFromSave = false);
    }
}
