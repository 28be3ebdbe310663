/// <summary>
/// A cell's position on the board. PieceSolver also keeps the board and region sizes in it.
/// </summary>
public sealed class Piece
{
    public int row;

    public int col;

    public Piece(int row, int col)
    {
        this.row = row;
        this.col = col;
    }
}
