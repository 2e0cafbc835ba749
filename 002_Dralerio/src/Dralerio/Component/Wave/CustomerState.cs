/*
 * Three customer phases numbered 0 to 2, with Intro as the default.
 */
namespace Dralerio.Component.Wave {
    public enum CustomerState {
        Intro,
        Waiting,
        Outro
    }
}
