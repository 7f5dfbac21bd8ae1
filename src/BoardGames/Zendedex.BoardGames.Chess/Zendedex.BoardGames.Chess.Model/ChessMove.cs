using Zendedex.BoardGames.Model;
using System;

namespace Zendedex.BoardGames.Chess.Model {

	// The types of special chess moves.
	public enum ChessMoveType : byte {
		Normal,
		CastleQueenSide,
		CastleKingSide,
		EnPassant,
		PawnPromote
	}

	// Represents a single move.
	public class ChessMove : IGameMove, IEquatable<IGameMove>, IEquatable<ChessMove> {
		// The first position in the move.
		public BoardPosition StartPosition { get; }
		// The last position in the move.
		public BoardPosition EndPosition { get; }
		// The special move type, if any.
		public ChessMoveType MoveType { get; }

		// If this move requires pawn promotion, the value of the promoted piece.
		public ChessPieceType PromotionPiece {
			// Set only by the promotion constructor; the other constructors leave the type's
			// default value.
			get;
			private set;
		}

		/// <summary>
		/// Player is not compared by Equals or hashed.
		/// </summary>
		public int Player { get; set; }

		// Constructor to initialize positions, ignoring the special move type.
		public ChessMove(BoardPosition start, BoardPosition end) {
			StartPosition = start;
			EndPosition = end;
			MoveType = ChessMoveType.Normal;
		}

		// Constructor to initialize positions and move type.
		public ChessMove(BoardPosition start, BoardPosition end, ChessMoveType moveType) {
			StartPosition = start;
			EndPosition = end;
			MoveType = moveType;
		}

		// Constructor to handle pawn promotion.
		public ChessMove(BoardPosition start, BoardPosition end, ChessPieceType promotionPiece) {
			StartPosition = start;
			EndPosition = end;
			MoveType = ChessMoveType.PawnPromote;
			PromotionPiece = promotionPiece;
		}

		public virtual bool Equals( ChessMove other) {
            if (ReferenceEquals(other, null)) {
                return false;
            }
            if( StartPosition == other.StartPosition) {
                if(EndPosition == other.EndPosition) {
                    // Move type is compared only when both moves are promotions, so a castle or en
                    // passant move equals a Normal move between the same squares.
                    if(MoveType.Equals(ChessMoveType.PawnPromote) && other.MoveType.Equals(ChessMoveType.PawnPromote)) {
                        // Two promotions on the same squares differ only by the promoted piece.
                        if(PromotionPiece.Equals(other.PromotionPiece)) {
                            return true;
                        }
                        return false;
                    }
                    return true;
                }
            }
            return false;
		}

		// Explicit implementation of IEquatable<IGameMove>.
		bool IEquatable<IGameMove>.Equals(IGameMove other) {
			// A move of another IGameMove type becomes null here, so it never equals a ChessMove.
			return Equals(other as ChessMove);
		}

		// Equals(object) is used by Linq methods, so overriding Equals(ChessMove) alone is not enough.
		public override bool Equals(object other) {
			return Equals(other as ChessMove);
		}

		// Precondition: If Equals(a, b), then a.GetHashCode() == b.GetHashCode()
		// https://msdn.microsoft.com/en-us/library/system.object.gethashcode(v=vs.110).aspx
		public override int GetHashCode() {
			// Only the squares are hashed, which keeps equal moves on equal hashes, since Equals
			// never separates moves with different squares. Moves that differ only by promotion
			// piece share a hash.
			int hash = StartPosition.GetHashCode();
			hash = hash * 397 ^ EndPosition.GetHashCode();
			return hash;
		}

		public override string ToString() {
			return string.Format("{0} to {1}", StartPosition, EndPosition);
		}
	}
}
