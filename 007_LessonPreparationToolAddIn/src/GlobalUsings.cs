// The add-in names its COM automation object and its log as DSUtil.* (the namespace the maker's
// shared utility library uses); in this project they are the ObteRix classes.
global using DSUtil = LessonPreparationToolAddIn.ObteRix;
