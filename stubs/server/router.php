<?php
// Router for PHP's built-in server, standing in for the DB and asset servers:
//   php -S 127.0.0.1:8080 -t <repo root> stubs/server/router.php
// /executeQuery.php runs the DB endpoint stand-in; /assets/... are files of the repo's assets/;
// anything else is 404.

$path = rawurldecode((string)parse_url($_SERVER['REQUEST_URI'], PHP_URL_PATH));

if ($path === '/executeQuery.php') {
	require __DIR__ . '/executeQuery.php';
	return true;
}

$root = dirname(__DIR__, 2);
if (strpos($path, '/assets/') === 0 && strpos($path, '..') === false && is_file($root . $path)) {
	$file = $root . $path;
	header('Content-Type: application/octet-stream');
	header('Content-Length: ' . filesize($file));
	if ($_SERVER['REQUEST_METHOD'] !== 'HEAD') {
		readfile($file);
	}
	return true;
}

http_response_code(404);
header('Content-Type: text/plain; charset=utf-8');
echo "Not found: $path\n";
return true;
