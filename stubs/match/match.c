/* Stand-in for the fingerprint SDK's native matcher (Match.dll, not to be had here), built into
 * web/bin/libMatch.so, which Mono loads for DllImport("Match.dll") through LD_LIBRARY_PATH.
 * Templates are compared as text: the score is the share, in percent, of positions where the
 * scanned and the registered template hold the same character, over the longer of the two.
 * process() returns that score when it reaches the 1:1 threshold, and 0 otherwise. */
#include <string.h>

static int threshold = 0;
static int one_to_one_threshold = 0;

void SetThreshold(int a_threshold, int a_one_to_one_threshold)
{
    threshold = a_threshold;
    one_to_one_threshold = a_one_to_one_threshold;
}

int process(const char *ver_finger, const char *reg_finger)
{
    size_t ver_length, reg_length, longer, shorter, same = 0, i;
    int score;

    if (ver_finger == NULL || reg_finger == NULL)
        return 0;
    ver_length = strlen(ver_finger);
    reg_length = strlen(reg_finger);
    longer = ver_length > reg_length ? ver_length : reg_length;
    shorter = ver_length < reg_length ? ver_length : reg_length;
    if (shorter == 0)
        return 0;
    for (i = 0; i < shorter; i++)
        if (ver_finger[i] == reg_finger[i])
            same++;
    score = (int)(same * 100 / longer);
    return score >= one_to_one_threshold && score > 0 ? score : 0;
}
