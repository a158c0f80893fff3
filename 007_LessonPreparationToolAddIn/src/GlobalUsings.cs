// The add-in names its COM automation object and its log as DSUtil.*; in this project they are
// the ObteRix classes.
global using DSUtil = LessonPreparationToolAddIn.ObteRix;
