/* Stand-in for the bank's native eBridgeLauncher library that 049 (GarvaNix, GT) loads through kernel32's
 * LoadLibrary/GetProcAddress: it exports PerformCardOperation(xmlIn, &xmlOut) and
 * PerformCardOperationCb(xmlIn, &xmlOut, callback), reads the request OperationDataRq (OperationType, Amount,
 * Currency, OriginalCode, DetailReport) and answers OperationResultRs (ResultCode, ResultText, OriginalCode,
 * AuthCode, CardNumber, ChequeText, ChequeCount, Totals). The library is loaded anew for every operation, so the
 * batch of the day lives in a file beside it (EBridgeLauncher.batch: one line "S|V|R code amount auth card" per
 * operation); a file EBridgeLauncher.cmd holding "decline CODE" declines the next operation (and is removed),
 * "card NUMBER" sets the card of the next ones. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <unistd.h>

typedef void (*show_message)(const char *message);

static char folder[4096];

static void find_folder(void)
{
	Dl_info info;
	if (dladdr((void *)find_folder, &info) && info.dli_fname) {
		strncpy(folder, info.dli_fname, sizeof(folder) - 1);
		char *slash = strrchr(folder, '/');
		if (slash) slash[1] = 0; else strcpy(folder, "./");
	} else {
		strcpy(folder, "./");
	}
}

static void path_of(char *out, size_t size, const char *name)
{
	snprintf(out, size, "%s%s", folder, name);
}

/* The text of <tag>...</tag> in xml, or "" */
static void field(const char *xml, const char *tag, char *out, size_t size)
{
	char open[64], close[64];
	snprintf(open, sizeof open, "<%s>", tag);
	snprintf(close, sizeof close, "</%s>", tag);
	out[0] = 0;
	const char *a = strstr(xml, open);
	if (!a) return;
	a += strlen(open);
	const char *b = strstr(a, close);
	if (!b) return;
	size_t n = (size_t)(b - a);
	if (n >= size) n = size - 1;
	memcpy(out, a, n);
	out[n] = 0;
}

struct op { char kind; int code; double amount; char auth[16]; char card[32]; int reversed; };

static int load_batch(struct op *ops, int max)
{
	char path[4200];
	path_of(path, sizeof path, "EBridgeLauncher.batch");
	FILE *f = fopen(path, "r");
	int n = 0;
	if (!f) return 0;
	while (n < max && fscanf(f, " %c %d %lf %15s %31s", &ops[n].kind, &ops[n].code, &ops[n].amount, ops[n].auth, ops[n].card) == 5) {
		ops[n].reversed = 0;
		n++;
	}
	fclose(f);
	for (int i = 0; i < n; i++)
		if (ops[i].kind == 'V')
			for (int j = 0; j < i; j++)
				if (ops[j].code == ops[i].code && ops[j].kind != 'V') ops[j].reversed = 1;
	return n;
}

static void append_batch(char kind, int code, double amount, const char *auth, const char *card)
{
	char path[4200];
	path_of(path, sizeof path, "EBridgeLauncher.batch");
	FILE *f = fopen(path, "a");
	if (!f) return;
	fprintf(f, "%c %d %.2f %s %s\n", kind, code, amount, auth, card);
	fclose(f);
}

static void clear_batch(void)
{
	char path[4200];
	path_of(path, sizeof path, "EBridgeLauncher.batch");
	unlink(path);
}

/* The user's command file: "decline CODE" (used once), "card NUMBER" */
static void read_commands(char *decline, size_t dsize, char *card, size_t csize)
{
	char path[4200], line[256];
	path_of(path, sizeof path, "EBridgeLauncher.cmd");
	decline[0] = 0;
	FILE *f = fopen(path, "r");
	if (!f) return;
	char keep[2048] = "";
	while (fgets(line, sizeof line, f)) {
		char word[32], value[128];
		if (sscanf(line, "%31s %127s", word, value) != 2) continue;
		if (strcmp(word, "decline") == 0 && !decline[0]) { strncpy(decline, value, dsize - 1); decline[dsize - 1] = 0; continue; }
		if (strcmp(word, "card") == 0) { strncpy(card, value, csize - 1); card[csize - 1] = 0; }
		strncat(keep, line, sizeof keep - strlen(keep) - 1);
	}
	fclose(f);
	f = fopen(path, "w");
	if (f) { fputs(keep, f); fclose(f); }
}

static char *answer(const char *fmt, ...) __attribute__((format(printf, 1, 2)));
#include <stdarg.h>
static char *answer(const char *fmt, ...)
{
	va_list ap;
	va_start(ap, fmt);
	char *text = NULL;
	if (vasprintf(&text, fmt, ap) < 0) text = NULL;
	va_end(ap);
	return text;
}

static char *totals(struct op *ops, int n, int full, const char *title)
{
	double sale = 0, rev = 0, ret = 0;
	int sc = 0, vc = 0, rc = 0;
	char list[8192] = "";
	for (int i = 0; i < n; i++) {
		if (ops[i].kind == 'S') { sale += ops[i].amount; sc++; }
		else if (ops[i].kind == 'V') { rev += ops[i].amount; vc++; }
		else if (ops[i].kind == 'R') { ret += ops[i].amount; rc++; }
		if (full) {
			char row[160];
			snprintf(row, sizeof row, "%s %d %.2f %s\n", ops[i].kind == 'S' ? "ОПЛАТА" : ops[i].kind == 'V' ? "ОТМЕНА" : "ВОЗВРАТ",
				ops[i].code, ops[i].amount, ops[i].card);
			strncat(list, row, sizeof list - strlen(list) - 1);
		}
	}
	return answer("<OperationResultRs><ResultCode>0</ResultCode><ResultText>OK</ResultText>"
		"<ChequeText>%s\n%sОПЛАТЫ %d %.2f\nОТМЕНЫ %d %.2f\nВОЗВРАТЫ %d %.2f\nИТОГО %.2f\n</ChequeText><ChequeCount>1</ChequeCount>"
		"<Totals><SaleAmt>%.2f</SaleAmt><SaleCount>%d</SaleCount><ReversalAmt>%.2f</ReversalAmt><ReversalCount>%d</ReversalCount>"
		"<ReturnAmt>%.2f</ReturnAmt><ReturnCount>%d</ReturnCount><TotalAmt>%.2f</TotalAmt><TotalCount>%d</TotalCount></Totals>"
		"</OperationResultRs>",
		title, list, sc, sale, vc, rev, rc, ret, sale - rev - ret, sale, sc, rev, vc, ret, rc, sale - rev - ret, sc + vc + rc);
}

static char *perform(const char *xml, show_message cb)
{
	char type[64], amount_text[64], currency[16], original[32], detail[32], decline[32], card[32] = "4300********5500";
	struct op ops[512];
	if (!folder[0]) find_folder();
	field(xml, "OperationType", type, sizeof type);
	field(xml, "Amount", amount_text, sizeof amount_text);
	field(xml, "Currency", currency, sizeof currency);
	field(xml, "OriginalCode", original, sizeof original);
	field(xml, "DetailReport", detail, sizeof detail);
	read_commands(decline, sizeof decline, card, sizeof card);
	double amount = atof(amount_text);
	int n = load_batch(ops, 512);
	if (cb) cb("Операция выполняется");

	if (decline[0] && strcmp(type, "TestBank") != 0)
		return answer("<OperationResultRs><ResultCode>%s</ResultCode><ResultText>Отказано</ResultText></OperationResultRs>", decline);

	if (strcmp(type, "Sale") == 0 || strcmp(type, "Return") == 0) {
		int code = 1;
		for (int i = 0; i < n; i++) if (ops[i].code >= code) code = ops[i].code + 1;
		char auth[16];
		snprintf(auth, sizeof auth, "%06ld", (long)((time(NULL) * 7 + code * 131) % 1000000));
		int sale = type[0] == 'S';
		append_batch(sale ? 'S' : 'R', code, amount, auth, card);
		return answer("<OperationResultRs><ResultCode>0</ResultCode><ResultText>Одобрено</ResultText><OriginalCode>%d</OriginalCode>"
			"<AuthCode>%s</AuthCode><CardNumber>%s</CardNumber><ChequeText>%s\nКАРТА %s\nСУММА %.2f %s\nКОД АВТОРИЗАЦИИ %s\nЧЕК %d\n"
			"</ChequeText><ChequeCount>2</ChequeCount></OperationResultRs>",
			code, auth, card, sale ? "ОПЛАТА" : "ВОЗВРАТ", card, amount, currency, auth, code);
	}
	if (strcmp(type, "Reversal") == 0 || strcmp(type, "ReverseLast") == 0) {
		int code = strcmp(type, "Reversal") == 0 ? atoi(original) : -1;
		for (int i = n - 1; i >= 0; i--) {
			if (ops[i].kind != 'S' || ops[i].reversed || (code >= 0 && ops[i].code != code)) continue;
			append_batch('V', ops[i].code, ops[i].amount, ops[i].auth, ops[i].card);
			return answer("<OperationResultRs><ResultCode>0</ResultCode><ResultText>Отменено</ResultText><OriginalCode>%d</OriginalCode>"
				"<AuthCode>%s</AuthCode><CardNumber>%s</CardNumber><ChequeText>ОТМЕНА\nКАРТА %s\nСУММА %.2f\nЧЕК %d\n</ChequeText>"
				"<ChequeCount>2</ChequeCount></OperationResultRs>",
				ops[i].code, ops[i].auth, ops[i].card, ops[i].card, ops[i].amount, ops[i].code);
		}
		return answer("<OperationResultRs><ResultCode>12</ResultCode><ResultText>Операция не найдена</ResultText></OperationResultRs>");
	}
	if (strcmp(type, "CloseDay") == 0) {
		char *text = totals(ops, n, 0, "ЗАКРЫТИЕ ДНЯ");
		clear_batch();
		return text;
	}
	if (strcmp(type, "DayReport") == 0)
		return totals(ops, n, strcmp(detail, "ChequeFull") == 0, "ОТЧЕТ ЗА ДЕНЬ");
	if (strcmp(type, "TestBank") == 0 || strcmp(type, "Balance") == 0)
		return answer("<OperationResultRs><ResultCode>0</ResultCode><ResultText>Связь есть</ResultText></OperationResultRs>");
	return answer("<OperationResultRs><ResultCode>99</ResultCode><ResultText>Неизвестная операция %s</ResultText></OperationResultRs>", type);
}

void PerformCardOperation(const char *xmlIn, char **xmlOut)
{
	*xmlOut = perform(xmlIn ? xmlIn : "", NULL);
}

void PerformCardOperationCb(const char *xmlIn, char **xmlOut, show_message callback)
{
	*xmlOut = perform(xmlIn ? xmlIn : "", callback);
}
