/* Stand-in for the native five-in-a-row engine that GameGUI calls through DllImport("gomoku"):
 * only the entry points the game calls. A cell is packed x + 16 * y. EI_Check writes its answer
 * as the first line of the file that EI_Set_File names; EI_Think appends its move to that file
 * as two letters, column then row, or "ZZ" when no five can be made any more. */
#include <stdio.h>
#include <string.h>

#define EMPTY 0

static char board[256];
static int size = 10;
static int moves;
static char file[4096];

void EI_New(void)
{
	memset(board, EMPTY, sizeof board);
	moves = 0;
}

void EI_Set_File(const char *path)
{
	strncpy(file, path, sizeof file - 1);
}

/* The first value is the board size; the others are the search limits, unused here. */
void EI_Set_Rules(int board_size, int b, int c, int d, int e, int f)
{
	size = board_size;
}

/* x moves first, then o and x in turn. */
void EI_Move(unsigned char cell)
{
	board[cell] = moves % 2 == 0 ? 'x' : 'o';
	moves++;
}

void EI_Check(unsigned char cell)
{
	FILE *out = fopen(file, "w");
	if (out == NULL)
		return;
	fputs(cell % 16 < size && cell / 16 < size && board[cell] == EMPTY ? "0\n" : "1\n", out);
	fclose(out);
}

/* Own stones in a window free of the opponent, and the opponent's in one free of own stones. */
static const long OWN[5] = { 1, 10, 100, 1000, 100000 };
static const long THEIRS[5] = { 1, 8, 80, 800, 50000 };

/* Sums the windows of five through the empty cell (x, y): a five of its own scores above
 * blocking the opponent's four, which scores above any sum of open lines. */
static long score(int x, int y, char own)
{
	static const int dx[4] = { 1, 0, 1, 1 }, dy[4] = { 0, 1, 1, -1 };
	long total = 0;
	for (int d = 0; d < 4; d++)
		for (int start = -4; start <= 0; start++)
		{
			int mine = 0, theirs = 0, inside = 1;
			for (int k = start; k < start + 5 && inside; k++)
			{
				int cx = x + k * dx[d], cy = y + k * dy[d];
				if (cx < 0 || cy < 0 || cx >= size || cy >= size)
					inside = 0;
				else if (board[cx + 16 * cy] == own)
					mine++;
				else if (board[cx + 16 * cy] != EMPTY)
					theirs++;
			}
			if (!inside)
				continue;
			if (theirs == 0)
				total += OWN[mine];
			if (mine == 0)
				total += THEIRS[theirs];
		}
	return total;
}

/* Picks the move for the side to move without playing it; ties go to the first cell in scan
 * order, so a game replays the same. */
void EI_Think(void)
{
	char own = moves % 2 == 0 ? 'x' : 'o';
	long best = 0;
	int best_x = 0, best_y = 0;
	for (int y = 0; y < size; y++)
		for (int x = 0; x < size; x++)
			if (board[x + 16 * y] == EMPTY)
			{
				long s = score(x, y, own);
				if (s > best)
				{
					best = s;
					best_x = x;
					best_y = y;
				}
			}
	FILE *out = fopen(file, "a");
	if (out == NULL)
		return;
	if (best == 0)
		fputs("ZZ\n", out);
	else
		fprintf(out, "%c%c\n", 'A' + best_x, 'A' + best_y);
	fclose(out);
}
