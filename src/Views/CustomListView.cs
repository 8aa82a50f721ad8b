/*
 * A plain ListView subclass that adds no members of its own.
 */
namespace ZalraVex.Views;

public class CustomListView : ListView
{
}
