/*
 * Single UI content kind, Page, which is also the default value.
 */
namespace Dralerio.Ui{
    public enum ContentType{
        Page
    }
}
