/*
 * Four file states, numbered 0 to 3, with Common first.
 */
namespace FileListInfoGenerator {
    public enum eFileDataState {
        Common,
        New,
        Update,
        Lost,
    }
}
