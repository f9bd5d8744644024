/*
 * Two modal identifiers; Ticket is 0 and so is the default value.
 */
namespace TournamentComponents {
    enum ModalName {
        Ticket,
        Amount,
    }
}
