/*
 * Names three Ajil kinds numbered 0 to 2; there is no None, so the default is Peste.
 */
namespace Dralerio.Component.Material {
    public enum AjilType {
        Peste,Fandogh,Badoom
    }
}
