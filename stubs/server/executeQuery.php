<?php
// Stand-in for the production DB endpoint executeQuery.php.
// POST form field jsonSql: a JSON array of SQL strings. Answers a JSON array with one
// {"error": "", "rows": [{"column": "value"}]} per SQL: error is the database's message ("" on
// success), every value is a string (NULL as null), rows is [] on error.
// Settings: OBTANIX_DB_HOST, OBTANIX_DB_PORT, OBTANIX_DB_USER, OBTANIX_DB_PASSWORD, OBTANIX_DB_NAME.

function setting($name, $default)
{
	$v = getenv($name);
	return ($v === false || $v === '') ? $default : $v;
}

// MySQL lets `offset` name a table or an alias; MariaDB reserves the word, so such names are quoted.
function mysql_names($sql)
{
	return preg_replace(array('/\bAS\s+offset\b/i', '/(?<![`\w])offset\./i'), array('AS `offset`', '`offset`.'), $sql);
}

header('Content-Type: application/json; charset=utf-8');

$sqls = json_decode(isset($_POST['jsonSql']) ? $_POST['jsonSql'] : '', true);
if (!is_array($sqls)) {
	http_response_code(400);
	echo json_encode(array('error' => 'jsonSql must be a JSON array of SQL strings'));
	return;
}

mysqli_report(MYSQLI_REPORT_OFF);
$db = mysqli_init();
$connected = @$db->real_connect(
	setting('OBTANIX_DB_HOST', '127.0.0.1'),
	setting('OBTANIX_DB_USER', 'obtanix'),
	setting('OBTANIX_DB_PASSWORD', 'obtanix'),
	setting('OBTANIX_DB_NAME', 'xsvx1019711_obtanix'),
	(int)setting('OBTANIX_DB_PORT', '3306'));
$connectError = $connected ? '' : (string)mysqli_connect_error();
if ($connected) {
	$db->set_charset('utf8mb4');
}

$results = array();
foreach ($sqls as $sql) {
	if (!$connected) {
		$results[] = array('error' => 'connect: ' . $connectError, 'rows' => array());
		continue;
	}
	$rows = array();
	$res = $db->query(mysql_names((string)$sql));
	if ($res === false) {
		$results[] = array('error' => (string)$db->error, 'rows' => array());
		continue;
	}
	if ($res instanceof mysqli_result) {
		while (($row = $res->fetch_assoc()) !== null) {
			foreach ($row as $k => $v) {
				$row[$k] = $v === null ? null : (string)$v;
			}
			$rows[] = (object)$row; // stays a JSON object even for a column named "0"
		}
		$res->free();
	}
	$results[] = array('error' => '', 'rows' => $rows);
}
if ($connected) {
	$db->close();
}

echo json_encode($results, JSON_UNESCAPED_UNICODE | JSON_UNESCAPED_SLASHES | JSON_INVALID_UTF8_SUBSTITUTE);
